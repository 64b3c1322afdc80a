using System.Collections;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

namespace Behave.Asset.KnightGame.Character
{
	/// <summary>
	/// An enemy that runs the EnemyFodderTree: it takes the player as its target, closes in and
	/// strikes once within reach.
	/// </summary>
	public class EnemyFodder : BAKnightGameBehaveLibrary_EnemyFodderBlueprint
	{
		public float speed = 1.5f;
		public float reach = 0.8f;

		private readonly Pursuit m_Pursuit = new Pursuit();
		private Tree m_Tree;

		IEnumerator Start()
		{
			m_Tree = BLKnightGameBehaveLibrary.InstantiateTree(BLKnightGameBehaveLibrary.TreeType.EnemyFodderTree, this);
			return m_Pursuit.Run(m_Tree);
		}

		public override BehaveResult TickAcquireTargetAction(Tree sender)
		{
			return m_Pursuit.Acquire(GameObject.FindGameObjectWithTag("Player"));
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
