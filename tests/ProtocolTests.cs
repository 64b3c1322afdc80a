/*
 * Round-trips each debugger protocol message through its byte form and checks that its fields come
 * back unchanged. Through serializes a message and embeds the bytes inside a larger buffer. It
 * then parses them back with Interface.CreateMessage, so every message kind is also checked for
 * honouring an offset and a length rather than the buffer's ends. The second test checks that
 * MessageContainer takes the inner message's type, refuses to wrap another container, and yields
 * bytes that parse back to the inner message.
 */
using System;
using System.Linq;
using System.Net;
using Behave.Debugger;
using Behave.NewAssets;
using Xunit;

public class ProtocolTests
{
    static T Through<T>(T message) where T : ProtocolMessage
    {
        byte[] bytes = message.GetBytes();
        // The buffer has two spare bytes in front and one behind. A 10-byte message gives a
        // 13-byte buffer with the message at indices 2 to 11, so a parser reading from 0 or to the
        // end would misread it.
        var padded = new byte[bytes.Length + 3];
        bytes.CopyTo(padded, 2);
        // Assert.IsType checks that the parsed object is exactly T and returns it typed, so
        // callers can read its fields directly.
        return Assert.IsType<T>(Interface.CreateMessage(padded, 2, bytes.Length));
    }

    [Fact]
    public void EveryMessageKindComesBackWithItsFields()
    {
        var broadcast = Through(new BroadcastAvailable(new IPEndPoint(IPAddress.Loopback, 9210)));
        // The decoded IP and Port are rebuilt into an endpoint, so both parts are compared against
        // the original in one assertion.
        Assert.Equal(new IPEndPoint(IPAddress.Loopback, 9210), new IPEndPoint(new IPAddress(broadcast.IP), broadcast.Port));
        // This message carries no fields, so only its type is checked by Through.
        Through(new InitialStateEnd());
        var agent = Through(new AddAgent { ID = 3, Name = "Knight" });
        Assert.Equal((3, "Knight"), (agent.ID, agent.Name));
        // The asset bytes have a zero between nonzero values, and the names form an array, so both
        // must come back whole and in order.
        var tree = Through(new AddTree { ID = 4, Name = "T", AssetData = new byte[] { 1, 0, 2 }, LibraryActionNames = new[] { "A", "B" } });
        Assert.Equal((4, "T"), (tree.ID, tree.Name));
        Assert.Equal(new byte[] { 1, 0, 2 }, tree.AssetData);
        Assert.Equal(new[] { "A", "B" }, tree.LibraryActionNames);
        Assert.Equal(new[] { 1, 2 }, Through(new AddAgentTrees { ID = 5, TreeIDs = new[] { 1, 2 } }).TreeIDs);
        // The nested SubtreeUpdate must travel inside its parent's bytes and come back with its
        // own ID and active component.
        var update = Through(new UpdateTree { ID = 6, ActiveComponentID = 2, Plugged = true, SubtreeUpdate = new UpdateTree { ID = 7, ActiveComponentID = 1 } });
        Assert.Equal((6, 2, true, 7, 1), (update.ID, update.ActiveComponentID, update.Plugged, update.SubtreeUpdate.ID, update.SubtreeUpdate.ActiveComponentID));
        var plugged = Through(new SetTreePlugged { ID = 8, Plugged = true });
        Assert.Equal((8, true), (plugged.ID, plugged.Plugged));
        Assert.Equal(9, Through(new TickTree { ID = 9 }).ID);
        Assert.Equal(10, Through(new ResetTree { ID = 10 }).ID);
        var addOverride = Through(new AddOverride { TreeID = 1, Name = "Jump", Value = 2, Enabled = true });
        Assert.Equal((1, "Jump", 2, true), (addOverride.TreeID, addOverride.Name, addOverride.Value, addOverride.Enabled));
        var updateOverride = Through(new UpdateOverride { TreeID = 1, Name = "Jump", Value = 1 });
        // Enabled is never set here, so the expected false is the default bool value surviving the
        // round trip.
        Assert.Equal((1, "Jump", 1, false), (updateOverride.TreeID, updateOverride.Name, updateOverride.Value, updateOverride.Enabled));
        var removeOverride = Through(new RemoveOverride { TreeID = 2, Name = "Jump" });
        Assert.Equal((2, "Jump"), (removeOverride.TreeID, removeOverride.Name));
        Assert.Equal(11, Through(new RemoveTree { ID = 11 }).ID);
        Assert.Equal(12, Through(new RemoveAgent { ID = 12 }).ID);
        Assert.Equal((3, 4), ValueOf(Through(new AddBreakPoint { TreeID = 3, ComponentID = 4 })));
        Assert.Equal((3, 4), ValueOf(Through(new RemoveBreakPoint { TreeID = 3, ComponentID = 4 })));
        var breakPoint = Through(new UpdateBreakPoint { TreeID = 3, ComponentID = 4, Enabled = true });
        Assert.Equal((3, 4, true), (breakPoint.TreeID, breakPoint.ComponentID, breakPoint.Enabled));
    }

    /// <summary>
    /// Each overload projects one break point message into a (TreeID, ComponentID) tuple, so the
    /// two messages can be compared in the same way.
    /// </summary>
    static (int, int) ValueOf(AddBreakPoint m) { return (m.TreeID, m.ComponentID); }
    static (int, int) ValueOf(RemoveBreakPoint m) { return (m.TreeID, m.ComponentID); }

    [Fact]
    public void AContainerIsNotPutInsideAContainer()
    {
        var container = MessageContainer.Create(new TickTree { ID = 1 });
        Assert.Equal(MessageType.TickTree, container.Type);
        // Wrapping a container is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => MessageContainer.Create(container));
        // The container's bytes parse directly into the wrapped TickTree with its ID intact.
        Assert.Equal(1, ((TickTree)Interface.CreateMessage(container.GetBytes(), 0, container.GetBytes().Length)).ID);
    }
}
