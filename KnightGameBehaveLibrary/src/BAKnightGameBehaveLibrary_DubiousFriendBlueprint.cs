using UnityEngine;
using Behave.Runtime;
using Behave.Asset.KnightGame.Character;
using Tree = Behave.Runtime.Tree;

/// <summary>
/// Base implementation of the <see cref="BLKnightGameBehaveLibrary"/>
/// actions.
/// </summary>
public abstract class BAKnightGameBehaveLibrary_DubiousFriendBlueprint : MonoBehaviour, IAgent {
	

	/// <summary>
	/// IAgent implementation.
	/// </summary>
	public virtual BehaveResult Tick(Tree sender)
	{
		return BehaveResult.Success;
	}
	/// <summary>
	/// IAgent implementation.
	/// </summary>
	public virtual void Reset(Tree sender)
	{
	}

	/// <summary>
	/// Throws when ids is empty; otherwise the first id is treated as the top priority.
	/// </summary>
	public virtual int SelectTopPriority(Tree sender, params int[] ids) 
	{
		return ids[0];	
	}
	
	/// <summary>
	/// Init behavior for the ApproachTargetAction action.
	/// </summary>
	public virtual BehaveResult InitApproachTargetAction(Tree sender)
	{
		return BehaveResult.Success;
	}
	/// <summary>
	/// Tick behavior for the ApproachTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Tick"/> method was called.
	/// </remarks>
	public virtual BehaveResult TickApproachTargetAction(Tree sender)
	{
		return Tick(sender);
	}
	/// <summary>
	/// Reset behavior for the ApproachTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Reset"/> method was called.
	/// </remarks>
	public virtual void ResetApproachTargetAction(Tree sender)
	{
		Reset(sender);
	}
	/// <summary>
	/// Init behavior for the AcquireTargetAction action.
	/// </summary>
	public virtual BehaveResult InitAcquireTargetAction(Tree sender)
	{
		return BehaveResult.Success;
	}
	/// <summary>
	/// Tick behavior for the AcquireTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Tick"/> method was called.
	/// </remarks>
	public virtual BehaveResult TickAcquireTargetAction(Tree sender)
	{
		return Tick(sender);
	}
	/// <summary>
	/// Reset behavior for the AcquireTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Reset"/> method was called.
	/// </remarks>
	public virtual void ResetAcquireTargetAction(Tree sender)
	{
		Reset(sender);
	}
	/// <summary>
	/// Init behavior for the AttackTargetAction action.
	/// </summary>
	public virtual BehaveResult InitAttackTargetAction(Tree sender)
	{
		return BehaveResult.Success;
	}
	/// <summary>
	/// Tick behavior for the AttackTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Tick"/> method was called.
	/// </remarks>
	public virtual BehaveResult TickAttackTargetAction(Tree sender)
	{
		return Tick(sender);
	}
	/// <summary>
	/// Reset behavior for the AttackTargetAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Reset"/> method was called.
	/// </remarks>
	public virtual void ResetAttackTargetAction(Tree sender)
	{
		Reset(sender);
	}
	/// <summary>
	/// Init behavior for the ValidateTargetAsEnemyAction action.
	/// </summary>
	public virtual BehaveResult InitValidateTargetAsEnemyAction(Tree sender)
	{
		return BehaveResult.Success;
	}
	/// <summary>
	/// Tick behavior for the ValidateTargetAsEnemyAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Tick"/> method was called.
	/// </remarks>
	public virtual BehaveResult TickValidateTargetAsEnemyAction(Tree sender)
	{
		return Tick(sender);
	}
	/// <summary>
	/// Reset behavior for the ValidateTargetAsEnemyAction action.
	/// </summary>
	/// <remarks>
	/// There was no manual code associated with this action, so the <see cref="Reset"/> method was called.
	/// </remarks>
	public virtual void ResetValidateTargetAsEnemyAction(Tree sender)
	{
		Reset(sender);
	}

}
