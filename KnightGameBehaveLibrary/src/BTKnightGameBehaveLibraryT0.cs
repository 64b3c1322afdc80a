/*
 * Runs a fixed behaviour tree named DubiousFriendTree on a Behave.Runtime.Tree base. The root is a
 * sequence with two steps: the first acquires and then approaches a target, and the second
 * validates the target as an enemy and then attacks it. Tick sets the active agent and data and
 * drives the node functions Tick0 through Tick6. Each leaf calls sender.TickAgent with an action
 * id, and TickAgent dispatches to a registered forward delegate, to the matching method on a
 * BAKnightGameBehaveLibrary_DubiousFriendBlueprint agent, or to the agent's generic Tick. Progress
 * is held in idx0, the rstN flags and the initN flags, and any Reset requested during a tick waits
 * until Tick finishes.
 */
using System;

public class BTKnightGameBehaveLibraryT0 : Behave.Runtime.Tree
{
	/// <summary>
	/// The active agent, data and parameter fields hold values only while a Tick, Reset, TickAgent
	/// or ResetAgent call runs, and each of those calls clears the fields it set before returning.
	/// </summary>
	private float activeFloatParameter;

	private Behave.Runtime.IAgent activeAgent;

	private object activeData;

	private Behave.Runtime.Tree activeReferenceTree;

	/// <summary>
	/// Taken from Resources.Time at the start of every Tick, before any node runs.
	/// </summary>
	private float lastTickTime;

	/// <summary>
	/// Written by both the LastTickedAction and LastTickedDecorator setters, so it holds whichever
	/// of the two was set most recently.
	/// </summary>
	private int lastTicked = 0;

	/// <summary>
	/// True only between the start and end of Tick. Reset checks it to decide whether to defer.
	/// </summary>
	private bool tickActive = false;

	/// <summary>
	/// Set by a Reset call that arrives during a tick. Tick performs the reset once the tree has
	/// finished evaluating.
	/// </summary>
	private bool resetRequest = false;

	/// <summary>
	/// The init flag of the most recent TickAgent call, exposed as TickInit. It is not cleared
	/// afterwards.
	/// </summary>
	private bool init;

	/// <summary>
	/// Only the agent constructor sets this. Without it, SetActiveComponent does not push updates
	/// to the debugger.
	/// </summary>
	private bool m_DidRegisterDebug;

	/// <summary>
	/// Forward delegates come in groups of three per action: AIF runs on init, ATF on each tick and
	/// ARF on reset. A non-null delegate takes precedence over the blueprint method and over the
	/// agent's generic Tick or Reset.
	/// </summary>
	private Behave.Runtime.TickForward AIFApproachTarget;

	private Behave.Runtime.TickForward ATFApproachTarget;

	private Behave.Runtime.ResetForward ARFApproachTarget;

	private Behave.Runtime.TickForward AIFAcquireTarget;

	private Behave.Runtime.TickForward ATFAcquireTarget;

	private Behave.Runtime.ResetForward ARFAcquireTarget;

	private Behave.Runtime.TickForward AIFAttackTarget;

	private Behave.Runtime.TickForward ATFAttackTarget;

	private Behave.Runtime.ResetForward ARFAttackTarget;

	private Behave.Runtime.TickForward AIFValidateTargetAsEnemy;

	private Behave.Runtime.TickForward ATFValidateTargetAsEnemy;

	private Behave.Runtime.ResetForward ARFValidateTargetAsEnemy;

	/// <summary>
	/// Index of the root sequence child to run: 0 runs node 1 (acquire, then approach) and 1 runs
	/// node 5 (validate, then attack). Reaching 2 completes the sequence.
	/// </summary>
	private int idx0;

	/// <summary>
	/// rstN is set when node N ticks and is cleared by ResetN. A reset therefore reaches only nodes
	/// entered since the last reset, and ResetAgent is never called for an action that never
	/// started.
	/// </summary>
	private bool rst0;

	private bool rst1;

	private bool rst2;

	private bool rst3;

	private bool rst4;

	private bool rst5;

	private bool rst6;

	/// <summary>
	/// The field assignments repeat the field initializers. Core.Init runs before the debugger
	/// registration and base.Init, and m_DidRegisterDebug is set so that node changes are reported
	/// to the debugger.
	/// </summary>
	internal BTKnightGameBehaveLibraryT0(Behave.Runtime.IAgent agent, bool reflectAgent)
	{
		this.lastTickedAction = BLKnightGameBehaveLibrary.ActionType.Unknown;
		this.lastTickedDecorator = BLKnightGameBehaveLibrary.DecoratorType.Unknown;
		this.activeContext = BLKnightGameBehaveLibrary.ContextType.Unknown;
		this.activeComponent = -1;
		this.activeID = -1;
		this.activeStringParameter = string.Empty;
		this.m_Plugged = true;
		this.init2 = true;
		this.init3 = true;
		this.init4 = true;
		this.init6 = true;
		Behave.Runtime.Core.Init();
		Behave.Debugger.Debugging.Register(this, agent);
		m_DidRegisterDebug = true;
		base.Init(agent);
		// Looks up forward methods on the agent by name through base.ReflectForwards.
		if (reflectAgent)
		{
			ReflectForwards(agent);
		}
	}

	/// <summary>
	/// A plain agent gets its forwards by reflection, because TickAgent can only call its generic
	/// Tick and Reset otherwise.
	/// </summary>
	internal BTKnightGameBehaveLibraryT0(Behave.Runtime.IAgent agent)
		: this(agent, true)
	{
	}

	/// <summary>
	/// Skips reflection because TickAgent and ResetAgent call the blueprint's own Init, Tick and
	/// Reset methods directly when sender.ActiveAgent is this blueprint type.
	/// </summary>
	internal BTKnightGameBehaveLibraryT0(BAKnightGameBehaveLibrary_DubiousFriendBlueprint agent)
		: this((Behave.Runtime.IAgent)agent, false)
	{
	}

	private int activeComponent = -1;

	private int activeID = -1;

	private string activeStringParameter = string.Empty;

	private BLKnightGameBehaveLibrary.ContextType activeContext = BLKnightGameBehaveLibrary.ContextType.Unknown;

	private BLKnightGameBehaveLibrary.ActionType lastTickedAction = BLKnightGameBehaveLibrary.ActionType.Unknown;

	private BLKnightGameBehaveLibrary.DecoratorType lastTickedDecorator = BLKnightGameBehaveLibrary.DecoratorType.Unknown;

	private bool m_Plugged = true;

	/// <summary>
	/// initN is true when the action at node N should start fresh on its next tick. It turns false
	/// while the action returns Running, and ResetN sets it back to true. Nodes 0, 1 and 5 are
	/// composites and have no such flag.
	/// </summary>
	private bool init2 = true;

	private bool init3 = true;

	private bool init4 = true;

	private bool init6 = true;

	/// <summary>
	/// Only initializes the runtime. There is no agent and no debugger registration, so
	/// SetActiveComponent skips debugger updates for this instance.
	/// </summary>
	internal BTKnightGameBehaveLibraryT0()
	{
		Behave.Runtime.Core.Init();
	}

	public override System.Type LibraryActions
	{
		get
		{
			return typeof(BLKnightGameBehaveLibrary.ActionType);
		}
	}

	public override bool TickActive
	{
		get
		{
			return tickActive;
		}
	}

	public override int ActiveContext
	{
		get
		{
			return (int)activeContext;
		}
		// Stores any int as ContextType without a range check. Reset puts the value back to
		// Unknown.
		set
		{
			activeContext = (BLKnightGameBehaveLibrary.ContextType)value;
		}
	}

	public override float Frequency
	{
		get
		{
			return 1f;
		}
	}

	public override int ActiveID
	{
		get
		{
			return activeID;
		}
	}

	public override string ActiveStringParameter
	{
		get
		{
			return activeStringParameter;
		}
	}

	public override float ActiveFloatParameter
	{
		get
		{
			return activeFloatParameter;
		}
	}

	public override Behave.Runtime.IAgent ActiveAgent
	{
		get
		{
			return activeAgent;
		}
	}

	public override object ActiveData
	{
		get
		{
			return activeData;
		}
	}

	public override int LastTicked
	{
		get
		{
			return lastTicked;
		}
	}

	public override int LastTickedAction
	{
		get
		{
			return (int)lastTickedAction;
		}
		// The leaf nodes call this after every TickAgent, which keeps lastTicked pointing at the
		// action id that was just run.
		set
		{
			lastTickedAction = (BLKnightGameBehaveLibrary.ActionType)value;
			lastTicked = (int)lastTickedAction;
		}
	}

	public override int LastTickedDecorator
	{
		get
		{
			return (int)lastTickedDecorator;
		}
		set
		{
			lastTickedDecorator = (BLKnightGameBehaveLibrary.DecoratorType)value;
			lastTicked = (int)lastTickedDecorator;
		}
	}

	public override float LastTickTime
	{
		get
		{
			return lastTickTime;
		}
	}

	/// <summary>
	/// The tree name.
	/// </summary>
	public override string Name
	{
		get
		{
			return "DubiousFriendTree";
		}
	}

	public override string ToString()
	{
		return Name;
	}

	public override int ActiveComponent
	{
		get
		{
			return activeComponent;
		}
	}

	public override bool TickInit
	{
		get
		{
			return init;
		}
	}

	public override Behave.Runtime.Tree ActiveReferenceTree
	{
		get
		{
			return activeReferenceTree;
		}
	}

	public override int DataSize
	{
		get
		{
			return 60;
		}
	}

	/// <summary>
	/// Removes this instance from the debugger when it is collected.
	/// </summary>
	~BTKnightGameBehaveLibraryT0()
	{
		Behave.Debugger.Debugging.Unregister(this);
	}

	/// <summary>
	/// Returns true, if debug assets are available.
	/// </summary>
	public override bool DebugAvailable
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Asks the library for the serialized data of tree index 0, passing this instance.
	/// </summary>
	public override byte[] AssetData
	{
		get
		{
			return BLKnightGameBehaveLibrary.TreeAssetData(0, this);
		}
	}

	public override bool Plugged
	{
		get
		{
			return m_Plugged;
		}
		set
		{
			m_Plugged = value;
		}
	}

	/// <summary>
	/// Records which node is ticking now, so that the debugger and ActiveComponent reflect the node
	/// being evaluated.
	/// </summary>
	private void SetActiveComponent(int id)
	{
		activeComponent = id;
		activeReferenceTree = null;
		if (m_DidRegisterDebug)
		{
			Behave.Debugger.Debugging.Update(this);
		}
	}

	/// <summary>
	/// Run this tree instance with the given agent and sender.
	/// </summary>
	public override Behave.Runtime.BehaveResult Tick(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		// tickActive must be set before Tick0 runs, so that any Reset called from inside an action
		// is deferred rather than tearing down node state mid-evaluation.
		tickActive = true;
		activeAgent = agent;
		activeData = data;
		lastTickTime = Behave.Runtime.Resources.Time;
		Behave.Runtime.BehaveResult result = Tick0(sender);
		activeData = null;
		activeAgent = null;
		tickActive = false;
		// Performs a reset that was requested while the tree was ticking. It runs after the fields
		// are cleared, so Reset goes down its immediate path.
		if (resetRequest)
		{
			Reset(agent, sender, data);
		}
		return result;
	}

	/// <summary>
	/// Resets this tree instance state
	/// </summary>
	public override void Reset(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		// During a tick the reset is only recorded, and Tick carries it out after evaluation ends.
		if (tickActive)
		{
			resetRequest = true;
		}
		else
		{
			resetRequest = false;
			activeAgent = agent;
			activeData = data;
			Reset0(sender);
			activeData = null;
			activeAgent = null;
			// Clears what the last tick recorded, so a fresh run starts from Unknown.
			lastTickedAction = BLKnightGameBehaveLibrary.ActionType.Unknown;
			lastTickedDecorator = BLKnightGameBehaveLibrary.DecoratorType.Unknown;
			activeContext = BLKnightGameBehaveLibrary.ContextType.Unknown;
		}
	}

	/// <summary>
	/// Interprets the given action on the provided agent.
	/// </summary>
	public override Behave.Runtime.BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		// Maps the action ids as follows: 1 is AcquireTarget, 2 is ApproachTarget, 3 is
		// AttackTarget and 4 is ValidateTargetAsEnemy. Each id uses the same three-level fallback,
		// and the result starts as Success.
		Behave.Runtime.BehaveResult result = Behave.Runtime.BehaveResult.Success;
		activeID = id;
		this.init = init;
		activeStringParameter = stringParameter;
		activeFloatParameter = floatParameter;
		switch (id)
		{
		case 2:
		{
			// On init, a Failure from the init forward or from the blueprint's Init method skips
			// the tick and makes the action fail. Any other init result goes on to the tick. When
			// neither an init forward nor a blueprint agent is present, no init step runs.
			if (init)
			{
				if (AIFApproachTarget != null)
				{
					if (AIFApproachTarget(sender) == Behave.Runtime.BehaveResult.Failure)
					{
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint && ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).InitApproachTargetAction(sender) == Behave.Runtime.BehaveResult.Failure)
				{
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
			}
			// The tick forward is tried first, then the blueprint method, and finally the agent's
			// generic Tick.
			if (ATFApproachTarget != null)
			{
				result = ATFApproachTarget(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				result = ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).TickApproachTargetAction(sender);
			}
			else
			{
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
					if (AIFAcquireTarget(sender) == Behave.Runtime.BehaveResult.Failure)
					{
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint && ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).InitAcquireTargetAction(sender) == Behave.Runtime.BehaveResult.Failure)
				{
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
			}
			if (ATFAcquireTarget != null)
			{
				result = ATFAcquireTarget(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				result = ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).TickAcquireTargetAction(sender);
			}
			else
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
					if (AIFAttackTarget(sender) == Behave.Runtime.BehaveResult.Failure)
					{
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint && ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).InitAttackTargetAction(sender) == Behave.Runtime.BehaveResult.Failure)
				{
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
			}
			if (ATFAttackTarget != null)
			{
				result = ATFAttackTarget(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				result = ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).TickAttackTargetAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		}
		case 4:
		{
			if (init)
			{
				if (AIFValidateTargetAsEnemy != null)
				{
					if (AIFValidateTargetAsEnemy(sender) == Behave.Runtime.BehaveResult.Failure)
					{
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint && ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).InitValidateTargetAsEnemyAction(sender) == Behave.Runtime.BehaveResult.Failure)
				{
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
			}
			if (ATFValidateTargetAsEnemy != null)
			{
				result = ATFValidateTargetAsEnemy(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				result = ((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).TickValidateTargetAsEnemyAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		}
		// An id outside 1 to 4 logs an error and fails the node.
		default:
			Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
			result = Behave.Runtime.BehaveResult.Failure;
			break;
		}
		// Clears the parameters before returning, so they are valid only during the dispatch
		// above.
		activeID = -1;
		activeStringParameter = string.Empty;
		activeFloatParameter = 0f;
		// A debugger override for this action's name replaces the result. The action has already
		// run by this point, and its result is discarded.
		if (BLKnightGameBehaveLibrary.IsAction(id))
		{
			string action = ((BLKnightGameBehaveLibrary.ActionType)id).ToString();
			if (Behave.Debugger.Debugging.HasOverride(sender, action))
			{
				return Behave.Debugger.Debugging.GetOverride(sender, action);
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors the TickAgent dispatch for resets. An unknown id calls nothing and logs nothing.
	/// </summary>
	public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		activeID = id;
		activeStringParameter = stringParameter;
		activeFloatParameter = floatParameter;
		switch (id)
		{
		case 2:
		{
			if (ARFApproachTarget != null)
			{
				ARFApproachTarget(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).ResetApproachTargetAction(sender);
			}
			else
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
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).ResetAcquireTargetAction(sender);
			}
			else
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
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).ResetAttackTargetAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		}
		case 4:
		{
			if (ARFValidateTargetAsEnemy != null)
			{
				ARFValidateTargetAsEnemy(sender);
			}
			else if (sender.ActiveAgent is BAKnightGameBehaveLibrary_DubiousFriendBlueprint)
			{
				((BAKnightGameBehaveLibrary_DubiousFriendBlueprint)sender.ActiveAgent).ResetValidateTargetAsEnemyAction(sender);
			}
			else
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
	/// Sets an init forward for the given action. Returns false if this tree does not contain the provided action.
	/// </summary>
	public override bool SetInitForward(int id, Behave.Runtime.TickForward init)
	{
		// Passing null clears the slot, because TickAgent treats a null forward as absent and
		// falls back to the agent.
		switch (id)
		{
		case 2:
			AIFApproachTarget = init;
			break;
		case 1:
			AIFAcquireTarget = init;
			break;
		case 3:
			AIFAttackTarget = init;
			break;
		case 4:
			AIFValidateTargetAsEnemy = init;
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets a tick forward for the given action. Returns false if this tree does not contain the provided action.
	/// </summary>
	public override bool SetTickForward(int id, Behave.Runtime.TickForward tick)
	{
		switch (id)
		{
		case 2:
			ATFApproachTarget = tick;
			break;
		case 1:
			ATFAcquireTarget = tick;
			break;
		case 3:
			ATFAttackTarget = tick;
			break;
		case 4:
			ATFValidateTargetAsEnemy = tick;
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets a reset forward for the given action. Returns false if this tree does not contain the provided action.
	/// </summary>
	public override bool SetResetForward(int id, Behave.Runtime.ResetForward reset)
	{
		switch (id)
		{
		case 2:
			ARFApproachTarget = reset;
			break;
		case 1:
			ARFAcquireTarget = reset;
			break;
		case 3:
			ARFAttackTarget = reset;
			break;
		case 4:
			ARFValidateTargetAsEnemy = reset;
			break;
		default:
			return false;
		}
		return true;
	}

	public override void ReflectForwards(object target)
	{
		// With a null target nothing is looked up, and existing forwards stay in place.
		if (target == null)
		{
			return;
		}
		base.ReflectForwards(target, 2, "ApproachTargetAction");
		base.ReflectForwards(target, 1, "AcquireTargetAction");
		base.ReflectForwards(target, 3, "AttackTargetAction");
		base.ReflectForwards(target, 4, "ValidateTargetAsEnemyAction");
	}

	/// <summary>
	/// Clears all overrides for the provided target.
	/// </summary>
	public override void ResetForwards(object target)
	{
		// Each of the twelve forward fields is passed to ClearDelegate together with the target.
		Behave.Runtime.Resources.ClearDelegate(ref AIFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFApproachTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFAcquireTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFAttackTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFAttackTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFAttackTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFValidateTargetAsEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFValidateTargetAsEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFValidateTargetAsEnemy, target);
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick0(Behave.Runtime.Tree sender)
	{
		// Implements the root sequence. Example run: on tick 1, acquire succeeds and approach
		// returns Running. On tick 2, approach succeeds, idx0 becomes 1 and Running is returned.
		// On tick 3, validate succeeds and attack succeeds, idx0 reaches 2, the tree resets and
		// Success is returned.
		rst0 = true;
		SetActiveComponent(0);
		// When the debugger breaks here, the first pass finds sender plugged, unplugs it and
		// returns Running without evaluating the node. While sender stays unplugged, later passes
		// evaluate normally.
		if (Behave.Debugger.Debugging.ShouldBreak(this, 0))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		Behave.Runtime.BehaveResult result;
		switch (idx0)
		{
		case 0:
			result = Tick1(sender);
			break;
		case 1:
			result = Tick5(sender);
			break;
		// An idx0 outside 0 and 1 resets the tree and reports Success without running any child.
		default:
			Reset0(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			// A child's success advances idx0 but returns Running, so the next child starts on the
			// following tick rather than in the same one.
			idx0++;
			if (idx0 >= 2)
			{
				Reset0(sender);
				return Behave.Runtime.BehaveResult.Success;
			}
			return Behave.Runtime.BehaveResult.Running;
		// Failure of either child aborts the whole sequence and rewinds it to the first child.
		case Behave.Runtime.BehaveResult.Failure:
			Reset0(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Reset function for tree node at index 0.
	/// </summary>
	private void Reset0(Behave.Runtime.Tree sender)
	{
		// Does nothing unless node 0 ticked since the last reset. Otherwise it rewinds idx0 and
		// lets each child reset only if that child was entered.
		if (!rst0)
		{
			return;
		}
		idx0 = 0;
		Reset1(sender);
		Reset5(sender);
		rst0 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick1(Behave.Runtime.Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 1))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Acquire (action 1) runs first. Only its Success goes on to approach (action 2) in the
		// same tick. Running holds here, and approach is not entered until acquire finishes.
		// While approach is Running (init2 false), it goes on without acquiring again.
		switch (init2 ? Tick3(sender) : Behave.Runtime.BehaveResult.Success)
		{
		// A failure of acquire resets both children of this node.
		case Behave.Runtime.BehaveResult.Failure:
			Reset1(sender);
			return Behave.Runtime.BehaveResult.Failure;
		case Behave.Runtime.BehaveResult.Running:
			return Behave.Runtime.BehaveResult.Running;
		case Behave.Runtime.BehaveResult.Success:
		default:
			// From here the result of approach becomes the result of this node.
			return Tick2(sender);
		}
	}

	/// <summary>
	/// Reset function for tree node at index 1.
	/// </summary>
	private void Reset1(Behave.Runtime.Tree sender)
	{
		// Resets approach (node 2) and acquire (node 3). Each reset is skipped if that node's rst
		// flag is clear.
		if (!rst1)
		{
			return;
		}
		Reset2(sender);
		Reset3(sender);
		rst1 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick2(Behave.Runtime.Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 2))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Leaf for ApproachTarget (action 2). init2 tells the action whether this is a fresh
		// start.
		Behave.Runtime.BehaveResult result = sender.TickAgent(2, init2, sender, string.Empty, 0f);
		sender.LastTickedAction = 2;
		// After Running, init2 is false, so the next tick continues the action without init and
		// Tick1 skips acquire.
		init2 = result != Behave.Runtime.BehaveResult.Running;
		// Both Success and Failure reset the leaf, which sets init2 back to true and calls
		// ResetAgent for action 2.
		if (result == Behave.Runtime.BehaveResult.Success)
		{
			Reset2(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		if (result == Behave.Runtime.BehaveResult.Failure)
		{
			Reset2(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Reset function for tree node at index 2.
	/// </summary>
	private void Reset2(Behave.Runtime.Tree sender)
	{
		if (!rst2)
		{
			return;
		}
		// init2 is restored before ResetAgent, so the next entry starts the action fresh and Tick1
		// runs acquire again.
		init2 = true;
		sender.ResetAgent(2, sender, string.Empty, 0f);
		rst2 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick3(Behave.Runtime.Tree sender)
	{
		rst3 = true;
		SetActiveComponent(3);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 3))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Leaf for AcquireTarget (action 1). It is ticked only while init2 is true, that is, while
		// approach is not in progress.
		Behave.Runtime.BehaveResult result = sender.TickAgent(1, init3, sender, string.Empty, 0f);
		sender.LastTickedAction = 1;
		init3 = result != Behave.Runtime.BehaveResult.Running;
		if (result == Behave.Runtime.BehaveResult.Success)
		{
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		if (result == Behave.Runtime.BehaveResult.Failure)
		{
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Reset function for tree node at index 3.
	/// </summary>
	private void Reset3(Behave.Runtime.Tree sender)
	{
		if (!rst3)
		{
			return;
		}
		// Restores fresh-start state for acquire and lets the agent undo any work acquire left in
		// progress.
		init3 = true;
		sender.ResetAgent(1, sender, string.Empty, 0f);
		rst3 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick4(Behave.Runtime.Tree sender)
	{
		rst4 = true;
		SetActiveComponent(4);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 4))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Leaf for AttackTarget (action 3). It runs only after validate succeeds in the same pass
		// of Tick5.
		Behave.Runtime.BehaveResult result = sender.TickAgent(3, init4, sender, string.Empty, 0f);
		sender.LastTickedAction = 3;
		init4 = result != Behave.Runtime.BehaveResult.Running;
		if (result == Behave.Runtime.BehaveResult.Success)
		{
			Reset4(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		if (result == Behave.Runtime.BehaveResult.Failure)
		{
			Reset4(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Reset function for tree node at index 4.
	/// </summary>
	private void Reset4(Behave.Runtime.Tree sender)
	{
		if (!rst4)
		{
			return;
		}
		// Restores fresh-start state for attack before resetting the action on the agent.
		init4 = true;
		sender.ResetAgent(3, sender, string.Empty, 0f);
		rst4 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick5(Behave.Runtime.Tree sender)
	{
		rst5 = true;
		SetActiveComponent(5);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 5))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Unlike Tick1, validate runs on every pass of this node, even while attack is Running.
		// Because Reset6 restores init6 after each success, validate's init step also runs every
		// time. If validate returns Running, attack is not ticked on that pass.
		switch (Tick6(sender))
		{
		// A failed validate resets this node and stops the attack, even if the attack was mid-run.
		case Behave.Runtime.BehaveResult.Failure:
			Reset5(sender);
			return Behave.Runtime.BehaveResult.Failure;
		case Behave.Runtime.BehaveResult.Running:
			return Behave.Runtime.BehaveResult.Running;
		case Behave.Runtime.BehaveResult.Success:
		default:
			return Tick4(sender);
		}
	}

	/// <summary>
	/// Reset function for tree node at index 5.
	/// </summary>
	private void Reset5(Behave.Runtime.Tree sender)
	{
		if (!rst5)
		{
			return;
		}
		// Resets attack (node 4) and validate (node 6), in that order. Each reset is skipped if
		// that node was not entered.
		Reset4(sender);
		Reset6(sender);
		rst5 = false;
	}

	/// <summary>
	/// Individual tick function for every node in the tree.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick6(Behave.Runtime.Tree sender)
	{
		rst6 = true;
		SetActiveComponent(6);
		if (Behave.Debugger.Debugging.ShouldBreak(this, 6))
		{
			var p = sender.Plugged;
			sender.Plugged = false;
			if (p)
			{
				return Behave.Runtime.BehaveResult.Running;
			}
		}
		// Leaf for ValidateTargetAsEnemy (action 4). Its Success is what lets attack run in the
		// same tick.
		Behave.Runtime.BehaveResult result = sender.TickAgent(4, init6, sender, string.Empty, 0f);
		sender.LastTickedAction = 4;
		init6 = result != Behave.Runtime.BehaveResult.Running;
		if (result == Behave.Runtime.BehaveResult.Success)
		{
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		if (result == Behave.Runtime.BehaveResult.Failure)
		{
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Reset function for tree node at index 6.
	/// </summary>
	private void Reset6(Behave.Runtime.Tree sender)
	{
		if (!rst6)
		{
			return;
		}
		// Restores fresh-start state for validate. Since every success or failure comes through
		// here, validate starts fresh on each new pass.
		init6 = true;
		sender.ResetAgent(4, sender, string.Empty, 0f);
		rst6 = false;
	}
}
