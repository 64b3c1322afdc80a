/*
 * Builds this ally's behaviour tree and ticks it through a shared Pursuit for as long as the
 * object lives. The action handlers below all read and write the one target held in m_Pursuit, so
 * validation, approach and attack act on whatever the last acquire chose.
 */
using System.Collections;
using System.Linq;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

namespace Behave.Asset.KnightGame.Character
{
	/// <summary>
	/// An ally that runs the DubiousFriendTree: it closes in on whoever is nearest, player or
	/// enemy, and strikes only when that is an enemy.
	/// </summary>
	public class DubiousFriend : BAKnightGameBehaveLibrary_DubiousFriendBlueprint
	{
		public float speed = 1.5f;
		public float reach = 0.8f;

		private readonly Pursuit m_Pursuit = new Pursuit();
		private Tree m_Tree;

		IEnumerator Start()
		{
			m_Tree = BLKnightGameBehaveLibrary.InstantiateTree(BLKnightGameBehaveLibrary.TreeType.DubiousFriendTree, this);
			// Because Start returns an IEnumerator, Unity runs it as a coroutine, so the tick loop
			// keeps going after Start returns.
			return m_Pursuit.Run(m_Tree);
		}

		public override BehaveResult TickAcquireTargetAction(Tree sender)
		{
			// Players come before enemies in the list, and OrderBy is stable, so a player wins a
			// tie in distance. If nothing carries either tag, FirstOrDefault gives null and that
			// null is stored as the target.
			return m_Pursuit.Acquire(GameObject.FindGameObjectsWithTag("Player").Concat(GameObject.FindGameObjectsWithTag("Enemy"))
				.OrderBy(o => (o.transform.position - transform.position).magnitude).FirstOrDefault());
		}

		public override BehaveResult TickValidateTargetAsEnemyAction(Tree sender)
		{
			// A missing or destroyed target fails here before its tag is read.
			return Tree.Result(m_Pursuit.Target && m_Pursuit.Target.tag == "Enemy");
		}

		public override BehaveResult TickApproachTargetAction(Tree sender)
		{
			return m_Pursuit.Approach(transform, speed, reach);
		}

		public override BehaveResult TickAttackTargetAction(Tree sender)
		{
			return m_Pursuit.Attack(transform, reach);
		}
	}
}
