/*
 * Drives the behaviour-tree debugger service over a real loopback socket, with Wire playing the
 * monitor side. The service only advances when a test calls Pump, which runs
 * Debugging.VerifyService and fails the test if it returns false, so every wait loops through
 * pump, read and sleep. AwaitBroadcast first catches the UDP announcement to learn the TCP
 * endpoint; Wire then connects, collects the initial-state messages up to InitialStateEnd, and
 * sends commands whose effects the tests read back from the live tree, the agent's call log and
 * Debugging.Local. Dispose stops the service after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Behave.Debugger;
using Behave.NewAssets;
using Behave.Runtime;
using UnityEngine;
using Xunit;

/// <summary>
/// A monitor's end of the debugger's connection: length-prefixed protocol messages.
/// </summary>
class Wire : IDisposable
{
    readonly TcpClient m_Client;
    /// <summary>
    /// Every message read ends up here in arrival order, including ones Await passes over, so tests
    /// can inspect the whole initial-state burst after awaiting its end.
    /// </summary>
    public readonly List<ProtocolMessage> Received = new List<ProtocolMessage>();

    public Wire(IPEndPoint endPoint) { m_Client = new TcpClient(); m_Client.Connect(endPoint); }

    public void Send(ProtocolMessage message)
    {
        byte[] data = message.GetBytes();
        // Each message goes out as a four-byte big-endian length followed by the body; a 300-byte
        // message is preceded by 00 00 01 2C.
        m_Client.GetStream().Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)), 0, 4);
        m_Client.GetStream().Write(data, 0, data.Length);
    }

    /// <summary>
    /// Runs the debugger's updates until a message that fits arrives, for up to five seconds.
    /// </summary>
    public T Await<T>(System.Action pump, Func<T, bool> fits = null) where T : ProtocolMessage
    {
        // Polls for five seconds of wall-clock time with a 10 ms sleep between rounds; returning
        // from inside the foreach abandons the reader, so anything queued behind the matching
        // message stays in the stream for the next call.
        for (var end = DateTime.Now.AddSeconds(5); DateTime.Now < end; )
        {
            pump();
            foreach (var message in ReadAvailable())
            {
                if (message is T && (fits == null || fits((T)message))) return (T)message;
            }
            Thread.Sleep(10);
        }
        throw new TimeoutException("No " + typeof(T).Name);
    }

    /// <summary>
    /// Takes in whatever the debugger has still to send, so that later waits see only new messages.
    /// </summary>
    public void Flush(System.Action pump)
    {
        pump();
        Thread.Sleep(100);
        // ReadAvailable is a lazy iterator, so ToList is what actually reads and records the
        // pending messages; the sleep before it gives the service's sends time to reach the socket
        // before this single pass.
        ReadAvailable().ToList();
    }

    /// <summary>
    /// Reads the messages that have arrived, skipping pings, and records each.
    /// </summary>
    IEnumerable<ProtocolMessage> ReadAvailable()
    {
        var stream = m_Client.GetStream();
        var reader = new BinaryReader(stream);
        // Loops only while bytes are already buffered; ReadBytes then keeps reading until the
        // announced length has arrived or the stream ends.
        while (stream.DataAvailable)
        {
            // Turns the big-endian prefix back into host order, mirroring Send.
            int length = IPAddress.NetworkToHostOrder(reader.ReadInt32());
            if (length == 0) continue;
            var message = Interface.CreateMessage(reader.ReadBytes(length), 0, length);
            Received.Add(message);
            yield return message;
        }
    }

    public void Dispose() { m_Client.Dispose(); }
}

public class DebuggerServiceTests : IDisposable
{
    public DebuggerServiceTests()
    {
        // Set before any service starts in the test; AwaitBroadcast listens only on the loopback
        // address.
        Environment.SetEnvironmentVariable("BEHAVE_BROADCAST_GROUP", "127.0.0.1");
        EngineHost.Reset();
    }

    /// <summary>
    /// Closing the host ends its pending accept, which logs from another thread; that is let
    /// through before the next test clears the log.
    /// </summary>
    public void Dispose()
    {
        Debugging.StopService();
        Thread.Sleep(200);
    }

    /// <summary>
    /// Steps the service once and asserts that the call returns true.
    /// </summary>
    static void Pump() { Assert.True(Debugging.VerifyService()); }

    static IPEndPoint AwaitBroadcast()
    {
        // Bound before the first Pump, so an announcement sent during that step is not missed.
        using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, Debugging.kBroadcastPort)))
        {
            // If no datagram arrives within five seconds, Receive throws a SocketException and the
            // test fails instead of hanging.
            listener.Client.ReceiveTimeout = 5000;
            Pump();
            while (true)
            {
                IPEndPoint from = null;
                byte[] data = listener.Receive(ref from);
                // Four-byte datagrams are skipped; any other datagram is parsed as a
                // BroadcastAvailable that carries the address bytes and the TCP port.
                if (data.Length == 4) continue;
                var broadcast = (BroadcastAvailable)Interface.CreateMessage(data, 0, data.Length);
                return new IPEndPoint(new IPAddress(broadcast.IP), broadcast.Port);
            }
        }
    }

    [Fact]
    public void TheServiceAnnouncesItselfAndStreamsTreeState()
    {
        var agent = new Agent();
        // The agent is given Running for ApproachTarget, so a tick stops there; the update after
        // the tick must name component 1 as active.
        agent.Results["ApproachTarget"] = BehaveResult.Running;
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(BLKnightGameBehaveLibrary.TreeType.EnemyFodderTree, agent);
        var endPoint = AwaitBroadcast();
        Assert.Equal(IPAddress.Loopback, endPoint.Address);
        // The port must lie between kDefaultPort and kMaxPort, excluding kMaxPort itself.
        Assert.InRange(endPoint.Port, Debugging.kDefaultPort, Debugging.kMaxPort - 1);

        using (var wire = new Wire(endPoint))
        {
            wire.Await<InitialStateEnd>(Pump);
            var kinds = wire.Received.Select(m => m.GetType().Name).Distinct().ToArray();
            // Distinct keeps first occurrences in order, so this fixes both the set of message
            // kinds and the order in which each kind first appears.
            Assert.Equal(new[] { "AddAgent", "AddTree", "UpdateTree", "AddAgentTrees", "InitialStateEnd" }, kinds);
            var added = wire.Received.OfType<AddTree>().Single(m => m.ID == tree.ID);
            Assert.Equal(tree.AssetData, added.AssetData);
            Assert.Equal(tree.LibraryActionNames, added.LibraryActionNames);
            Assert.Contains(wire.Received.OfType<AddAgentTrees>(), m => m.TreeIDs.Contains(tree.ID));

            tree.Tick();
            var update = wire.Await<UpdateTree>(Pump, m => m.ID == tree.ID);
            Assert.Equal(1, update.ActiveComponentID);
        }
        Debugging.StopService();
        // Once the service is stopped, nothing accepts on the announced port and the connect
        // attempt throws.
        Assert.Throws<SocketException>(() => new TcpClient().Connect(endPoint));
    }

    [Fact]
    public void AMonitorsMessagesActOnTheLiveTree()
    {
        var agent = new Agent();
        agent.Results["ApproachTarget"] = BehaveResult.Running;
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(BLKnightGameBehaveLibrary.TreeType.EnemyFodderTree, agent);
        using (var wire = new Wire(AwaitBroadcast()))
        {
            wire.Await<InitialStateEnd>(Pump);
            // Older traffic is flushed first, so the awaited UpdateTree for this tree is one sent
            // after the command, which marks the command as handled.
            System.Action<ProtocolMessage> act = message =>
            {
                wire.Flush(Pump);
                wire.Send(message);
                wire.Await<UpdateTree>(Pump, m => m.ID == tree.ID);
            };
            act(new SetTreePlugged { ID = tree.ID, Plugged = false });
            Assert.False(tree.Plugged);
            act(new TickTree { ID = tree.ID });
            // Even with the tree unplugged, a monitor's TickTree runs one tick, and the agent logs
            // acquire, its reset, then approach.
            Assert.Equal(new[] { "AcquireTarget", "ResetAcquireTarget", "ApproachTarget" }, agent.Calls);
            act(new ResetTree { ID = tree.ID });
            Assert.Equal("ResetApproachTarget", agent.Calls.Last());

            // These four messages are sent without waiting; the next act pumps the service before
            // the assertions read Debugging.Local, which must then show the override stored with
            // Enabled false and the breakpoint disabled.
            wire.Send(new AddOverride { TreeID = tree.ID, Name = "AcquireTarget", Value = (int)BehaveResult.Failure, Enabled = true });
            wire.Send(new UpdateOverride { TreeID = tree.ID, Name = "AcquireTarget", Value = (int)BehaveResult.Failure, Enabled = false });
            wire.Send(new AddBreakPoint { TreeID = tree.ID, ComponentID = 1 });
            wire.Send(new UpdateBreakPoint { TreeID = tree.ID, ComponentID = 1, Enabled = false });
            act(new TickTree { ID = tree.ID });
            var loaded = Debugging.Local.GetOverrides(tree.ID).Single();
            Assert.Equal((BehaveResult.Failure, false), (loaded.Value, loaded.Enabled));
            Assert.False(Debugging.Local.GetBreakPoint(tree.ID, 1).Enabled);
            // With the override disabled, its Failure value is not applied and the tick still ends
            // Running.
            Assert.Equal(BehaveResult.Running, tree.ForceTick());

            wire.Send(new UpdateOverride { TreeID = tree.ID, Name = "AcquireTarget", Value = (int)BehaveResult.Failure, Enabled = true });
            act(new ResetTree { ID = tree.ID });
            // Enabling the override makes the same tick return Failure.
            Assert.Equal(BehaveResult.Failure, tree.ForceTick());
            wire.Send(new RemoveOverride { TreeID = tree.ID, Name = "AcquireTarget" });
            wire.Send(new RemoveBreakPoint { TreeID = tree.ID, ComponentID = 1 });
            act(new TickTree { ID = tree.ID });
            Assert.Empty(Debugging.Local.GetOverrides(tree.ID));
            Assert.Empty(Debugging.Local.GetBreakPoints(tree.ID));

            wire.Send(new AddBreakPoint { TreeID = tree.ID, ComponentID = 1 });
            act(new SetTreePlugged { ID = tree.ID, Plugged = true });
            // With an enabled breakpoint on component 1, the tick returns Running and leaves the
            // tree unplugged.
            Assert.Equal(BehaveResult.Running, tree.Tick());
            Assert.False(tree.Plugged);

            wire.Send(new BroadcastAvailable { IP = new byte[] { 127, 0, 0, 1 }, Port = 1 });
            // A BroadcastAvailable sent by a monitor must raise an ArgumentException out of one of
            // up to 100 pumps, about one second.
            Assert.Throws<ArgumentException>(() => { for (int i = 0; i < 100; i++) { Pump(); Thread.Sleep(10); } });
        }
    }

    [Fact]
    public void AMonitorThatLeavesDoesNotStopTheGame()
    {
        var endPoint = AwaitBroadcast();
        using (var wire = new Wire(endPoint))
        {
            wire.Await<InitialStateEnd>(Pump);
        }
        // Gives the service time after the first monitor closes, before the tree is added.
        Thread.Sleep(100);
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(BLKnightGameBehaveLibrary.TreeType.EnemyFodderTree, new Agent());
        tree.Tick();
        Pump();
        using (var wire = new Wire(endPoint))
        {
            // A new connection must still receive the initial state, including the tree added
            // while no monitor was attached.
            wire.Await<AddTree>(Pump, m => m.ID == tree.ID);
        }
    }

    [Fact]
    public void TheDebugUpdaterRunsTheServiceUntilStopped()
    {
        // From here on the service is driven by stepping engine frames instead of by Pump.
        DebugUpdater.Start(10);
        var updater = UnityEngine.Object.FindObjectOfType<DebugUpdater>();
        Assert.True(updater.gameObject.hideFlags.HasFlag(HideFlags.HideInHierarchy));
        var endPoint = AwaitBroadcast();
        using (var wire = new Wire(endPoint))
        {
            wire.Await<InitialStateEnd>(() => EngineHost.Step(1f / 60));
        }
        DebugUpdater.Stop();
        // One frame is stepped after Stop before checking that the updater object is gone.
        EngineHost.Step(1f / 60);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DebugUpdater>());
        using (var wire = new Wire(endPoint))
        {
            // The connection opens, but with no updater running, no InitialStateEnd arrives within
            // Await's five seconds.
            Assert.Throws<TimeoutException>(() => wire.Await<InitialStateEnd>(() => EngineHost.Step(1f / 60)));
        }
    }
}
