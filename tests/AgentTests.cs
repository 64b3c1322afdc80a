/*
 * Plays scenes with the knight game's behaviour-tree agents and checks what they do through
 * subclasses that log which tick actions ran. RecordingFodder and RecordingFriend wrap each
 * overridden tick in Note, which passes the base result through unchanged and appends the action
 * name only when it differs from the last entry, so the tests match call order with regular
 * expressions instead of counting frames. The theory test reads the generated library's embedded
 * tree assets and checks each tree's name, component types, action names and root component.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Behave.Asset.KnightGame.Character;
using Behave.Runtime;
using UnityEngine;
using Xunit;
using Tree = Behave.Runtime.Tree;

public class RecordingFodder : EnemyFodder
{
    public readonly List<string> Calls = new List<string>();
    public override BehaveResult TickAcquireTargetAction(Tree sender) { return Note("Acquire", base.TickAcquireTargetAction(sender)); }
    public override BehaveResult TickApproachTargetAction(Tree sender) { return Note("Approach", base.TickApproachTargetAction(sender)); }
    public override BehaveResult TickAttackTargetAction(Tree sender) { return Note("Attack", base.TickAttackTargetAction(sender)); }
    /// <summary>
    /// Collapses runs: ticks of Acquire, Acquire, Approach, Approach, Attack are recorded as
    /// Acquire, Approach, Attack; LastOrDefault gives null on the empty list, so the first call is
    /// always added.
    /// </summary>
    BehaveResult Note(string call, BehaveResult result) { if (Calls.LastOrDefault() != call) Calls.Add(call); return result; }
}

public class RecordingFriend : DubiousFriend
{
    public readonly List<string> Calls = new List<string>();
    public override BehaveResult TickAcquireTargetAction(Tree sender) { return Note("Acquire", base.TickAcquireTargetAction(sender)); }
    public override BehaveResult TickApproachTargetAction(Tree sender) { return Note("Approach", base.TickApproachTargetAction(sender)); }
    public override BehaveResult TickValidateTargetAsEnemyAction(Tree sender) { return Note("Validate", base.TickValidateTargetAsEnemyAction(sender)); }
    public override BehaveResult TickAttackTargetAction(Tree sender) { return Note("Attack", base.TickAttackTargetAction(sender)); }
    BehaveResult Note(string call, BehaveResult result) { if (Calls.LastOrDefault() != call) Calls.Add(call); return result; }
}

public class AgentTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly reset host.
    /// </summary>
    public AgentTests() { EngineHost.Reset(); }

    [Fact]
    public void AnEnemyClosesInOnThePlayerAndAttacksOverAndOver()
    {
        var player = Scenes.Place("Player", "Player", 0, 0);
        var enemy = Scenes.Place("Enemy", "Enemy", 5, 0).AddComponent<RecordingFodder>();

        Scene.Run(2.5f);
        // The enemy starts at x 5 and must stand at x 2, three units closer, after 2.5 seconds,
        // checked to two decimal places.
        Assert.Equal(2f, enemy.transform.position.x, 2);
        Scene.Run(4);

        // Needs at least two attacks, each after one or more acquire-approach pairs, so the extra
        // four seconds must repeat the whole cycle.
        Assert.Matches("^(Acquire,Approach,)+Attack,(Acquire,Approach,)+Attack", string.Join(",", enemy.Calls));
        Assert.Equal(0.8f, enemy.transform.position.x, 2);
    }

    [Fact]
    public void AFriendAttacksEnemiesButStopsAtValidatingThePlayer()
    {
        Scenes.Place("Player", "Player", 10, 0);
        Scenes.Place("Foe", "Enemy", 2, 0);
        var friend = Scenes.Place("Friend", "Ally", 0, 0).AddComponent<RecordingFriend>();
        Scene.Run(4);
        Assert.Matches("^(Acquire,Approach,)+Validate,Attack", string.Join(",", friend.Calls));

        // The second scene holds only the player, so validation must send the friend back to
        // acquiring and never on to attacking.
        EngineHost.Reset();
        Scenes.Place("Player", "Player", 1, 0);
        friend = Scenes.Place("Friend", "Ally", 0, 0).AddComponent<RecordingFriend>();
        Scene.Run(4);
        Assert.Matches("^(Acquire,Approach,)+Validate,Acquire", string.Join(",", friend.Calls));
        Assert.DoesNotContain("Attack", friend.Calls);
    }

    [Theory]
    [InlineData(0, "Sequence:Sequence,Action,Action,Action,Sequence,Action", "-,-,ApproachTarget,AcquireTarget,AttackTarget,-,ValidateTargetAsEnemy")]
    [InlineData(1, "Action,Action,Sequence,Action,Sequence", "AttackTarget,ApproachTarget,-,AcquireTarget,-")]
    public void TreeAssetDataMatchesTheGeneratedComponentIDs(int index, string types, string names)
    {
        byte[] data = Behave.Runtime.Resources.GetByteResource("BLKnightGameBehaveLibraryT" + index, typeof(BLKnightGameBehaveLibrary).Assembly);
        var tree = (Behave.NewAssets.Tree)new Behave.Debugger.Serializer().Deserialize(new MemoryStream(data), null, typeof(Behave.NewAssets.Tree));
        // The resource suffix and the TreeType value must share the same index for the names to
        // agree.
        Assert.Equal(((BLKnightGameBehaveLibrary.TreeType)index).ToString(), tree.Name);
        // The colon in the first row becomes a comma, so both rows compare plain comma lists of
        // component type names in stored order.
        Assert.Equal(types.Replace(":", ","), string.Join(",", tree.Components.Select(c => c.GetType().Name)));
        Assert.Equal(names, string.Join(",", tree.Components.Select(c => (c as Behave.NewAssets.Action)?.Name ?? "-")));
        // The base connection must lead to a Sequence: component 0 in the first row, component 2
        // in the second.
        Assert.Equal(tree.Components[index == 0 ? 0 : 2], tree.BaseConnection.To);
    }
}
