/*
 * Drives trees from the generated game library with agents that record what they are asked to do.
 * Agent turns the tree's ActiveID into an ActionType name. It logs that name per tick and "Reset"
 * plus the name per reset, and returns a configured result or Success. ForwardingAgent adds
 * per-action methods that the tests show taking the place of Tick or running before it. The tests
 * cover finish-and-reset, plugging, init failure, forward resetting, invalid IDs, the
 * TickContinuously cap, debugger overrides and break points, and agent cleanup after collection.
 * Each test starts from a reset EngineHost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Behave.Debugger;
using Behave.Runtime;
using UnityEngine;
using Xunit;
using Tree = Behave.Runtime.Tree;
using Type = BLKnightGameBehaveLibrary.TreeType;

public class Agent : IAgent
{
    public readonly List<string> Calls = new List<string>();
    public readonly Dictionary<string, BehaveResult> Results = new Dictionary<string, BehaveResult>();

    public BehaveResult Tick(Tree sender)
    {
        string action = ((BLKnightGameBehaveLibrary.ActionType)sender.ActiveID).ToString();
        Calls.Add(action);
        BehaveResult result;
        // An action without a configured result succeeds.
        return Results.TryGetValue(action, out result) ? result : BehaveResult.Success;
    }

    public void Reset(Tree sender) { Calls.Add("Reset" + (BLKnightGameBehaveLibrary.ActionType)sender.ActiveID); }
}

public class ForwardingAgent : Agent
{
    /// <summary>
    /// The tests show this method being called instead of Tick for AttackTarget while forwards are
    /// active.
    /// </summary>
    public BehaveResult TickAttackTargetAction(Tree sender) { Calls.Add("ForwardAttack"); return BehaveResult.Success; }
    /// <summary>
    /// The "Init" entry sets the result. A Failure makes the tree skip the tick for AcquireTarget.
    /// </summary>
    public BehaveResult InitAcquireTargetAction(Tree sender) { Calls.Add("InitAcquire"); return Results.ContainsKey("Init") ? Results["Init"] : BehaveResult.Success; }
}

public class TreeTickTests
{
    public TreeTickTests() { EngineHost.Reset(); }

    [Fact]
    public void TickWrappingResetsAFinishedTree()
    {
        var agent = new Agent();
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        // With every action succeeding, EnemyFodderTree reports Running on its first tick and
        // Success on its second, ending at AttackTarget.
        Assert.Equal(BehaveResult.Running, tree.Tick());
        Assert.Equal(BehaveResult.Success, tree.Tick());
        Assert.Equal((int)BLKnightGameBehaveLibrary.ActionType.AttackTarget, tree.LastTickedAction);
        tree.TickWrapping();
        tree.TickWrapping();
        // After a finished tree is ticked again through TickWrapping, LastTickedAction is back to
        // Unknown.
        Assert.Equal((int)BLKnightGameBehaveLibrary.ActionType.Unknown, tree.LastTickedAction);
        // Each action is followed by its own reset, in tree order.
        Assert.Equal(new[] { "AcquireTarget", "ResetAcquireTarget", "ApproachTarget", "ResetApproachTarget", "AttackTarget", "ResetAttackTarget" }, agent.Calls.Take(6));
    }

    [Fact]
    public void AnUnpluggedTreeWaitsUntilForced()
    {
        var agent = new Agent();
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.DubiousFriendTree, agent);
        tree.Plugged = false;
        Assert.Equal(BehaveResult.Running, tree.Tick());
        // While unplugged, Tick and TickContinuously report Running and never reach the agent.
        Assert.Equal(BehaveResult.Running, tree.TickContinuously(5));
        Assert.Empty(agent.Calls);
        tree.ForceTick();
        Assert.Contains("AcquireTarget", agent.Calls);
    }

    [Fact]
    public void AFailingInitSkipsTheTick()
    {
        var agent = new ForwardingAgent();
        agent.Results["Init"] = BehaveResult.Failure;
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        Assert.Equal(BehaveResult.Failure, tree.Tick());
        // The failing init is followed only by the reset, and Tick is never called for
        // AcquireTarget.
        Assert.Equal(new[] { "InitAcquire", "ResetAcquireTarget" }, agent.Calls);
    }

    [Fact]
    public void ReflectedForwardsWinUntilTheirTargetIsReset()
    {
        var agent = new ForwardingAgent();
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        tree.TickContinuously();
        Assert.Contains("ForwardAttack", agent.Calls);
        Assert.DoesNotContain("AttackTarget", agent.Calls);

        // Resetting forwards for a different agent instance keeps this agent's forward in place.
        tree.ResetForwards(new ForwardingAgent());
        agent.Calls.Clear();
        tree.TickContinuously();
        Assert.Contains("ForwardAttack", agent.Calls);

        // Resetting for the owning agent removes the forward, so AttackTarget falls back to Tick.
        tree.ResetForwards(agent);
        agent.Calls.Clear();
        tree.TickContinuously();
        Assert.Equal(new[] { "AcquireTarget", "ResetAcquireTarget" }, agent.Calls.Take(2));
        Assert.Contains("AttackTarget", agent.Calls);
        Assert.DoesNotContain("ForwardAttack", agent.Calls);
    }

    [Fact]
    public void AnUnknownActionFailsWithALoggedError()
    {
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, new Agent());
        // ID 99 matches no action, so TickAgent fails and logs the evaluation error.
        Assert.Equal(BehaveResult.Failure, tree.TickAgent(99, true, tree, string.Empty, 0f));
        Assert.Contains("Error: Tree evaluation error: Invalid ID: 99", EngineHost.Log);
    }

    [Fact]
    public void TickContinuouslyStopsAtItsCap()
    {
        foreach (var type in new[] { Type.EnemyFodderTree, Type.DubiousFriendTree })
        {
            var agent = new Agent();
            agent.Results["ApproachTarget"] = BehaveResult.Running;
            var tree = BLKnightGameBehaveLibrary.InstantiateTree(type, agent);
            // ApproachTarget keeps running, so the cap of 4 stops the loop. ApproachTarget is
            // ticked 4 times while AcquireTarget, which succeeded, runs once.
            Assert.Equal(BehaveResult.Running, tree.TickContinuously(4));
            Assert.Equal(4, agent.Calls.Count(c => c == "ApproachTarget"));
            Assert.Equal(1, agent.Calls.Count(c => c == "AcquireTarget"));
        }
    }

    [Fact]
    public void OverridesChangeAnActionsResultWhileEnabled()
    {
        var agent = new Agent();
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        var skip = new Override("AcquireTarget") { Value = BehaveResult.Failure };
        Debugging.Local.AddOverride(tree.ID, skip);
        // While enabled, the override's Failure replaces AcquireTarget's normal result.
        Assert.Equal(BehaveResult.Failure, tree.Tick());
        skip.Enabled = false;
        // Once disabled, the tree runs normally and gives the usual first-tick Running.
        Assert.Equal(BehaveResult.Running, tree.Tick());
        Debugging.Local.RemoveOverride(tree.ID, skip);
        Debugging.Unregister(tree);
        // After the override is removed and the tree is unregistered, the second normal tick
        // completes with Success.
        Assert.Equal(BehaveResult.Success, tree.Tick());
    }

    [Fact]
    public void ABreakPointUnplugsTheTreeUntilForced()
    {
        var agent = new Agent();
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        Debugging.Local.AddBreakPoint(tree.ID, new BreakPoint(3));
        // Reaching component 3 unplugs the tree before any action runs, so the tick reports
        // Running and the agent sees nothing.
        Assert.Equal(BehaveResult.Running, tree.Tick());
        Assert.False(tree.Plugged);
        Assert.Equal(BehaveResult.Running, tree.Tick());
        Assert.Empty(agent.Calls);
        tree.ForceTick();
        Assert.Equal("AcquireTarget", agent.Calls.First());
        // The break point stays registered after the forced tick.
        Assert.Equal(3, Debugging.Local.GetBreakPoint(tree.ID, 3).ComponentID);
    }

    /// <summary>
    /// NoInlining keeps the tree local in its own frame, so the tree is unreachable once this
    /// method returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static int RegisterThrowaway(Agent agent)
    {
        var tree = BLKnightGameBehaveLibrary.InstantiateTree(Type.EnemyFodderTree, agent);
        // Exactly one agent is expected to be registered for the new tree.
        return Debugging.Local.GetTreeAgentIDs(tree.ID).Single();
    }

    [Fact]
    public void ATreeThatGoesAwayDropsItsOrphanedAgent()
    {
        var agent = new Agent();
        int agentID = RegisterThrowaway(agent);
        Assert.Same(agent, Debugging.Local.GetAgent(agentID));
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // After collection and finalizers, Update drops the agent whose tree is gone, from both
        // the lookup and the ID list.
        Debugging.Local.Update();
        Assert.Null(Debugging.Local.GetAgent(agentID));
        Assert.DoesNotContain(agentID, Debugging.Local.AgentIDs);
    }
}
