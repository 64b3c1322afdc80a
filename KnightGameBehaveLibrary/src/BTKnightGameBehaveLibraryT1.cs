/*
 * Runs the behavior tree named EnemyFodderTree for one agent. Each Tick walks a fixed tree: an
 * outer sequence first runs an inner sequence of AcquireTarget (ID 1) then ApproachTarget (ID 2),
 * and then runs AttackTarget (ID 3). Each leaf calls TickAgent on the sender, which dispatches by
 * action ID to a forwarded delegate if one is set, otherwise to the EnemyFodder blueprint methods,
 * otherwise to the agent's own Tick. Per-node fields carry progress across ticks, so a Running
 * action resumes on the next tick without repeating its init step. A Reset requested during a Tick
 * is deferred until that Tick ends.
 */
#pragma warning disable 109
using System;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;
using Resources = Behave.Runtime.Resources;
public class BTKnightGameBehaveLibraryT1 : Tree
{
	/// <summary>
	/// Stays -1 until the first node is ticked; afterwards it holds the ID (0 to 4) of the node
	/// most recently entered, for the debugger.
	/// </summary>
	private int activeComponent = -1;
	/// <summary>
	/// Holds the action ID only while TickAgent or ResetAgent is running; both set it back to -1
	/// when they finish.
	/// </summary>
	private int activeID = -1;
	private float activeFloatParameter;
	private BLKnightGameBehaveLibrary.ContextType activeContext = BLKnightGameBehaveLibrary.ContextType.Unknown;
	private BLKnightGameBehaveLibrary.ActionType lastTickedAction = BLKnightGameBehaveLibrary.ActionType.Unknown;
	private BLKnightGameBehaveLibrary.DecoratorType lastTickedDecorator = BLKnightGameBehaveLibrary.DecoratorType.Unknown;
	private string activeStringParameter = string.Empty;
	private IAgent activeAgent;
	private object activeData;
	private Tree activeReferenceTree;
	private float lastTickTime = 0f;
	private int lastTicked;
	/// <summary>
	/// tickActive is true only inside Tick, and Reset uses it to turn calls made mid-tick into
	/// resetRequest, which Tick handles once it ends.
	/// </summary>
	private bool tickActive = false;
	private bool resetRequest = false;
	private bool init = false;
	private bool m_DidRegisterDebug = false;
	private bool m_Plugged = true;
	/// <summary>
	/// rstN is set when node N is ticked and cleared by ResetN, so a reset only reaches nodes that
	/// have started. initN is true when the next tick of leaf N must run the action's init step.
	/// idx2 is the index of the root sequence's current child.
	/// </summary>
	private bool rst0;
	private bool init0 = true;
	private bool rst1;
	private bool init1 = true;
	private int idx2;
	private bool rst2;
	private bool rst3;
	private bool init3 = true;
	private bool rst4;
	/// <summary>
	/// Optional per-action delegates: AIF for init, ATF for tick and ARF for reset. When one is
	/// null, TickAgent and ResetAgent fall back to the blueprint's virtual methods.
	/// </summary>
	private TickForward AIFApproachTarget;
	private TickForward ATFApproachTarget;
	private ResetForward ARFApproachTarget;
	private TickForward AIFAcquireTarget;
	private TickForward ATFAcquireTarget;
	private ResetForward ARFAcquireTarget;
	private TickForward AIFAttackTarget;
	private TickForward ATFAttackTarget;
	private ResetForward ARFAttackTarget;
	/// <summary>
	/// Registers with the debugger before Init so that later SetActiveComponent calls can report to
	/// it. With reflectAgent true, the agent's methods are bound as forward delegates.
	/// </summary>
	internal BTKnightGameBehaveLibraryT1(IAgent agent, bool reflectAgent)
		: base()
	{
		Core.Init();
		global::Behave.Debugger.Debugging.Register(this, agent);
		m_DidRegisterDebug = true;
		Init(agent);
		if (reflectAgent)
		{
			ReflectForwards(agent);
		}
	}
	internal BTKnightGameBehaveLibraryT1(IAgent agent)
		: this(agent, true)
	{
	}
	/// <summary>
	/// Registers nothing with the debugger, so m_DidRegisterDebug stays false and
	/// SetActiveComponent never sends debugger updates for this instance.
	/// </summary>
	internal BTKnightGameBehaveLibraryT1()
	: base()
	{
		Core.Init();
	}
	/// <summary>
	/// Passes false, so no delegates are reflected; the blueprint's virtual Init, Tick and Reset
	/// methods handle the actions through the fallbacks in TickAgent and ResetAgent.
	/// </summary>
	internal BTKnightGameBehaveLibraryT1(BAKnightGameBehaveLibrary_EnemyFodderBlueprint agent)
		: this(agent as IAgent, false)
	{
	}
	public override Type LibraryActions
	{
		get { return typeof(BLKnightGameBehaveLibrary.ActionType); }
	}
	public override bool TickActive
	{
		get { return tickActive; }
	}
	public override int ActiveContext
	{
		get { return (int)activeContext; }
		set { activeContext = (BLKnightGameBehaveLibrary.ContextType)value; }
	}
	public override float Frequency
	{
		get { return 1f; }
	}
	public override int ActiveID
	{
		get { return activeID; }
	}
	public override string ActiveStringParameter
	{
		get { return activeStringParameter; }
	}
	public override float ActiveFloatParameter
	{
		get { return activeFloatParameter; }
	}
	public override IAgent ActiveAgent
	{
		get { return activeAgent; }
	}
	public override object ActiveData
	{
		get { return activeData; }
	}
	public override int LastTicked
	{
		get { return lastTicked; }
	}
	/// <summary>
	/// Both setters also write lastTicked, so LastTicked holds whichever action or decorator ID was
	/// assigned most recently.
	/// </summary>
	public override int LastTickedAction
	{
		get { return (int)lastTickedAction; }
		set 
		{ 
			lastTickedAction = (BLKnightGameBehaveLibrary.ActionType)value; 
			lastTicked = (int)lastTickedAction;
		}
	}
	public override int LastTickedDecorator
	{
		get { return (int)lastTickedDecorator; }
		set 
		{ 
			lastTickedDecorator = (BLKnightGameBehaveLibrary.DecoratorType)value; 
			lastTicked = (int)lastTickedDecorator;
		}
	}
	public override float LastTickTime
	{
		get { return lastTickTime; }
	}
	public override string Name
	{
		get { return @"EnemyFodderTree"; }
	}
	public override string ToString()
	{
		return Name;
	}
	public override int ActiveComponent
	{
		get { return activeComponent; }
	}
	public override bool TickInit
	{
		get { return init; }
	}
	public override Tree ActiveReferenceTree
	{
		get { return activeReferenceTree; }
	}
	public override int DataSize
	{
		get { return 54; }
	}
	/// <summary>
	/// Removes the tree from the debugger when the instance is finalized.
	/// </summary>
	~BTKnightGameBehaveLibraryT1()
	{
		global::Behave.Debugger.Debugging.Unregister(this);
	}

	public override bool DebugAvailable
	{
		get { return true; }
	}

	public override byte[] AssetData
	{
		get { return BLKnightGameBehaveLibrary.TreeAssetData(1, this); }
	}

	public override bool Plugged
	{
		get { return m_Plugged; }
		set { m_Plugged = value; }
	}

	/// <summary>
	/// Called on entry to every node, before its debugger break check, so the debugger sees which
	/// node is current.
	/// </summary>
	private void SetActiveComponent(int id)
	{
		this.activeComponent = id;
		activeReferenceTree = null;
		
		if (activeReferenceTree != null && activeReferenceTree.ID == 0)
		{
			global::Behave.Debugger.Debugging.RegisterReferenceTree(activeReferenceTree);
		}
		
		// Sends updates only for trees that registered in the constructor.
		if (m_DidRegisterDebug)
		{
			global::Behave.Debugger.Debugging.Update(this);
		}
	}

	/// <summary>
	/// Keeps the agent and data available through ActiveAgent and ActiveData only for the duration
	/// of Tick2, then clears them.
	/// </summary>
	public override BehaveResult Tick(IAgent agent, Tree sender, object data)
	{
		tickActive = true;
		activeAgent = agent;
		activeData = data;
		lastTickTime = Resources.Time;
		var ret = Tick2(sender);
		activeData = null;
		activeAgent = null;
		tickActive = false;
		// A Reset called during Tick2 only set resetRequest, so the full reset runs here with the
		// same agent and data. The result of the tick is still returned.
		if (resetRequest)
		{
			Reset(agent, sender, data);
		}
		return ret;
	}

	/// <summary>
	/// Resets the whole tree through Reset2, then clears the last-ticked action, decorator and
	/// context, so no stale state is left for the next tick.
	/// </summary>
	public override void Reset(IAgent agent, Tree sender, object data)
	{
		if (tickActive)
		{
			resetRequest = true;
			return;
		}
		resetRequest = false;
		activeAgent = agent;
		activeData = data;
		Reset2(sender);
		activeData = null;
		activeAgent = null;
		// Cleared after Reset2, because the leaf resets inside it may go through ResetAgent.
		lastTickedAction = BLKnightGameBehaveLibrary.ActionType.Unknown;
		lastTickedDecorator = BLKnightGameBehaveLibrary.DecoratorType.Unknown;
		activeContext = BLKnightGameBehaveLibrary.ContextType.Unknown;
	}
	/// <summary>
	/// The init argument comes from the calling leaf's initN flag. An init step that returns
	/// Failure skips the tick step and makes the action fail. For example, if ID 1 has no AIF
	/// delegate and the blueprint's InitAcquireTargetAction fails, TickAcquireTargetAction is not
	/// called.
	/// </summary>
	public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
	{
		var result = BehaveResult.Success;
		activeID = id;
		this.init = init;
		this.activeStringParameter = stringParameter;
		this.activeFloatParameter = floatParameter;
		switch (id)
		{
			case 2:
			{
				if (init)
				{
					if (AIFApproachTarget != null)
					{
						if (AIFApproachTarget(sender) == BehaveResult.Failure)
						{
							result = BehaveResult.Failure;
							break;
						}
					} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null && (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).InitApproachTargetAction(sender) == BehaveResult.Failure)
					{
						result = BehaveResult.Failure;
						break;
					}
				}
				if (ATFApproachTarget != null)
				{
					result = ATFApproachTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					result = (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).TickApproachTargetAction(sender);
				} else
				{
					// Last fallback: the agent's generic IAgent Tick, used when there is no
					// delegate and no blueprint.
					result = sender.ActiveAgent.Tick(sender);
				}
				break;
			}
			case 1:
			{
				if (init)
				{
					if (AIFAcquireTarget != null)
					{
						if (AIFAcquireTarget(sender) == BehaveResult.Failure)
						{
							result = BehaveResult.Failure;
							break;
						}
					} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null && (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).InitAcquireTargetAction(sender) == BehaveResult.Failure)
					{
						result = BehaveResult.Failure;
						break;
					}
				}
				if (ATFAcquireTarget != null)
				{
					result = ATFAcquireTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					result = (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).TickAcquireTargetAction(sender);
				} else
				{
					result = sender.ActiveAgent.Tick(sender);
				}
				break;
			}
			case 3:
			{
				if (init)
				{
					if (AIFAttackTarget != null)
					{
						if (AIFAttackTarget(sender) == BehaveResult.Failure)
						{
							result = BehaveResult.Failure;
							break;
						}
					} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null && (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).InitAttackTargetAction(sender) == BehaveResult.Failure)
					{
						result = BehaveResult.Failure;
						break;
					}
				}
				if (ATFAttackTarget != null)
				{
					result = ATFAttackTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					result = (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).TickAttackTargetAction(sender);
				} else
				{
					result = sender.ActiveAgent.Tick(sender);
				}
				break;
			}
			// Any ID other than 1, 2 or 3 is logged and treated as Failure.
			default:
				Resources.LogError("Tree evaluation error: Invalid ID: " + id);
				result = BehaveResult.Failure;
				break;
		}
		activeID = -1;
		activeStringParameter = string.Empty;
		activeFloatParameter = 0f;
		// A debugger override for this action replaces whatever result the dispatch produced,
		// including Failure from init.
		if (BLKnightGameBehaveLibrary.IsAction(id))
		{
			var name = ((BLKnightGameBehaveLibrary.ActionType)id).ToString();
			if (global::Behave.Debugger.Debugging.HasOverride(sender, name))
			{
				result = global::Behave.Debugger.Debugging.GetOverride(sender, name);
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same delegate, blueprint, then agent fallback order as TickAgent. It has no default
	/// case, so an unknown ID does nothing.
	/// </summary>
	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		activeID = id;
		this.activeStringParameter = stringParameter;
		this.activeFloatParameter = floatParameter;
		switch (id)
		{
			case 2:
			{
				if (ARFApproachTarget != null)
				{
					ARFApproachTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					(sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).ResetApproachTargetAction(sender);
				} else
				{
					sender.ActiveAgent.Reset(sender);
				}
				break;
			}
			case 1:
			{
				if (ARFAcquireTarget != null)
				{
					ARFAcquireTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					(sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).ResetAcquireTargetAction(sender);
				} else
				{
					sender.ActiveAgent.Reset(sender);
				}
				break;
			}
			case 3:
			{
				if (ARFAttackTarget != null)
				{
					ARFAttackTarget(sender);
				} else if (sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint != null)
				{
					(sender.ActiveAgent as BAKnightGameBehaveLibrary_EnemyFodderBlueprint).ResetAttackTargetAction(sender);
				} else
				{
					sender.ActiveAgent.Reset(sender);
				}
				break;
			}
		}
		activeID = -1;
		activeStringParameter = string.Empty;
		activeFloatParameter = 0f;
	}
	/// <summary>
	/// Returns false for IDs this tree has no action for. SetTickForward and SetResetForward follow
	/// the same pattern, and a null argument removes that forward.
	/// </summary>
	public override bool SetInitForward(int id, TickForward init)
	{
		switch (id)
		{
			case 2:
				{
					AIFApproachTarget = init;
					break;
				}
			case 1:
				{
					AIFAcquireTarget = init;
					break;
				}
			case 3:
				{
					AIFAttackTarget = init;
					break;
				}
			default:
				return false;
		}
		return true;
	}
	public override bool SetTickForward(int id, TickForward tick)
	{
		switch (id)
		{
			case 2:
				{
					ATFApproachTarget = tick;
					break;
				}
			case 1:
				{
					ATFAcquireTarget = tick;
					break;
				}
			case 3:
				{
					ATFAttackTarget = tick;
					break;
				}
			default:
				return false;
		}
		return true;
	}
	public override bool SetResetForward(int id, ResetForward reset)
	{
		switch (id)
		{
			case 2:
				{
					ARFApproachTarget = reset;
					break;
				}
			case 1:
				{
					ARFAcquireTarget = reset;
					break;
				}
			case 3:
				{
					ARFAttackTarget = reset;
					break;
				}
			default:
				return false;
		}
		return true;
	}
	/// <summary>
	/// Asks the base class to bind the target's members to each action by ID and action name; a
	/// null target binds nothing.
	/// </summary>
	public override void ReflectForwards(object target)
	{
		if (target == null)
		{
			return;
		}
		
		base.ReflectForwards(target, 2, @"ApproachTargetAction");
		base.ReflectForwards(target, 1, @"AcquireTargetAction");
		base.ReflectForwards(target, 3, @"AttackTargetAction");
	}
	/// <summary>
	/// Passes every one of the nine delegate fields by ref to Resources.ClearDelegate together with
	/// the target.
	/// </summary>
	public override void ResetForwards(object target)
	{
		Behave.Runtime.Resources.ClearDelegate(ref AIFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFAttackTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFAttackTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFAttackTarget, target);
	}
	/// <summary>
	/// Leaf for AttackTarget (ID 3). Tick1 and Tick3 repeat this pattern for IDs 2 and 1.
	/// </summary>
	private BehaveResult Tick0(Tree sender)
	{
		rst0 = true;
		SetActiveComponent(0);
		// On a debugger break the sender is unplugged, and Running is returned only if it had been
		// plugged. A tree that is already unplugged keeps ticking normally.
		if (global::Behave.Debugger.Debugging.ShouldBreak(this, 0))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return BehaveResult.Running;
			}
		}
		var t0_r = sender.TickAgent(3, init0, sender, string.Empty, 0f);
		sender.LastTickedAction = 3;
		// Running clears init0, so the next tick continues the action without calling its init
		// step. Success or Failure set it back to true, and Reset0 sets it too.
		init0 = t0_r == BehaveResult.Running ? false : true;
		if (t0_r==BehaveResult.Failure)
		{
			Reset0(sender);
			return BehaveResult.Failure;
		}
		if (t0_r==BehaveResult.Success)
		{
			Reset0(sender);
			return BehaveResult.Success;
		}
		return BehaveResult.Running;
	}

	/// <summary>
	/// Calls ResetAgent only if the leaf was ticked since its last reset, so a second call in a row
	/// does nothing.
	/// </summary>
	private void Reset0(Tree sender)
	{
		if (!rst0)
		{
			return;
		}
		init0 = true;
		sender.ResetAgent(3, sender, string.Empty, 0f);
		rst0 = false;
	}
	private BehaveResult Tick1(Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1);
		if (global::Behave.Debugger.Debugging.ShouldBreak(this, 1))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return BehaveResult.Running;
			}
		}
		var t1_r = sender.TickAgent(2, init1, sender, string.Empty, 0f);
		sender.LastTickedAction = 2;
		// Tick4 also reads init1: false means approach is mid-run.
		init1 = t1_r == BehaveResult.Running ? false : true;
		if (t1_r==BehaveResult.Failure)
		{
			Reset1(sender);
			return BehaveResult.Failure;
		}
		if (t1_r==BehaveResult.Success)
		{
			Reset1(sender);
			return BehaveResult.Success;
		}
		return BehaveResult.Running;
	}

	private void Reset1(Tree sender)
	{
		if (!rst1)
		{
			return;
		}
		init1 = true;
		sender.ResetAgent(2, sender, string.Empty, 0f);
		rst1 = false;
	}
	/// <summary>
	/// Root sequence. Example: on tick 1, acquire succeeds and approach returns Running, so the
	/// result is Running. On tick 2, approach succeeds, idx2 becomes 1 and the result is Running.
	/// On tick 3, attack succeeds, idx2 becomes 2, Reset2 runs and the result is Success. Failure
	/// in either child resets everything back to idx2 = 0.
	/// </summary>
	private BehaveResult Tick2(Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2);
		if (global::Behave.Debugger.Debugging.ShouldBreak(this, 2))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return BehaveResult.Running;
			}
		}
		BehaveResult t2_r;
		switch (idx2)
		{
			case 0: t2_r = Tick4(sender); break;
			case 1: t2_r = Tick0(sender); break;
			// Only reached if idx2 is 2 or more on entry; Reset2 normally sets it back to 0 before
			// that happens.
			default:
				Reset2(sender);
				return BehaveResult.Success;
		}
		switch (t2_r)
		{
			// Advancing returns Running without ticking the next child, so attack starts on the
			// tick after approach succeeds.
			case BehaveResult.Success:
				idx2++;
				if (idx2 >= 2)
				{
					Reset2(sender);
					return BehaveResult.Success;
				}
				return BehaveResult.Running;
			case BehaveResult.Failure:
				Reset2(sender);
				return BehaveResult.Failure;
			default: return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Resets the children in tree order, inner sequence first and attack last, and sets idx2 back
	/// to 0 so the next tick starts again from acquire.
	/// </summary>
	private void Reset2(Tree sender)
	{
		if (!rst2)
		{
			return;
		}
		idx2 = 0;
		Reset4(sender);
		Reset0(sender);
		rst2 = false;
	}
	/// <summary>
	/// Leaf for AcquireTarget (ID 1).
	/// </summary>
	private BehaveResult Tick3(Tree sender)
	{
		rst3 = true;
		SetActiveComponent(3);
		if (global::Behave.Debugger.Debugging.ShouldBreak(this, 3))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return BehaveResult.Running;
			}
		}
		var t3_r = sender.TickAgent(1, init3, sender, string.Empty, 0f);
		sender.LastTickedAction = 1;
		init3 = t3_r == BehaveResult.Running ? false : true;
		if (t3_r==BehaveResult.Failure)
		{
			Reset3(sender);
			return BehaveResult.Failure;
		}
		if (t3_r==BehaveResult.Success)
		{
			Reset3(sender);
			return BehaveResult.Success;
		}
		return BehaveResult.Running;
	}

	private void Reset3(Tree sender)
	{
		if (!rst3)
		{
			return;
		}
		init3 = true;
		sender.ResetAgent(1, sender, string.Empty, 0f);
		rst3 = false;
	}
	/// <summary>
	/// Inner sequence of acquire then approach, ticked as the first child of the root.
	/// </summary>
	private BehaveResult Tick4(Tree sender)
	{
		rst4 = true;
		SetActiveComponent(4);
		if (global::Behave.Debugger.Debugging.ShouldBreak(this, 4))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return BehaveResult.Running;
			}
		}
		// Inner sequence: approach runs in the same tick in which acquire succeeds, without
		// waiting for the next tick. While approach is Running (init1 false), it goes on without
		// acquiring again.
		switch (init1 ? Tick3(sender) : BehaveResult.Success)
		{
			case BehaveResult.Failure:
				Reset4(sender);
				return BehaveResult.Failure;
			case BehaveResult.Running:
				return  BehaveResult.Running;
			default:
				// Approach's result is returned as is. Approach resets its own leaf on Success or
				// Failure, and rst4 stays set until Reset4 is called, from Reset2 or from the
				// Failure case above.
				return Tick1(sender);
		}
	}

	/// <summary>
	/// Resets approach before acquire. Each leaf's own rst flag keeps a leaf that was never ticked
	/// from being reset.
	/// </summary>
	private void Reset4(Tree sender)
	{
		if (!rst4)
		{
			return;
		}
		Reset1(sender);
		Reset3(sender);
		rst4 = false;
	}
}
