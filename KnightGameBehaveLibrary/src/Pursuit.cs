using System;
using System.Collections;
using Behave.Runtime;
using UnityEngine;
using Tree = Behave.Runtime.Tree;

namespace Behave.Asset.KnightGame.Character
{
	/// <summary>
	/// What the game's agents share: ticking their tree at its frequency, and closing in on and
	/// striking a target.
	/// </summary>
	internal class Pursuit
	{
		private float m_LastTick;

		public GameObject Target;

		/// <summary>
		/// Ticks the tree now and then every Frequency seconds, for as long as the agent lives.
		/// </summary>
		public IEnumerator Run(Tree tree)
		{
			m_LastTick = Time.time;
			while (true)
			{
				tree.TickWrapping();
				m_LastTick = Time.time;
				yield return new WaitForSeconds(tree.Frequency);
			}
		}

		public BehaveResult Acquire(GameObject target)
		{
			Target = target;
			return Tree.Result(target);
		}

		/// <summary>
		/// Moves toward the target by speed over the time since the last tick, stopping at reach.
		/// </summary>
		public BehaveResult Approach(Transform self, float speed, float reach)
		{
			if (!Target)
			{
				return BehaveResult.Failure;
			}
			Vector3 offset = Target.transform.position - self.position;
			float distance = offset.magnitude;
			float step = speed * (Time.time - m_LastTick);
			if (distance > reach)
			{
				self.position = self.position + offset.normalized * Math.Min(step, distance - reach);
			}
			return distance - step <= reach ? BehaveResult.Success : BehaveResult.Running;
		}

		public BehaveResult Attack(Transform self, float reach)
		{
			return Tree.Result(Target && (Target.transform.position - self.position).magnitude <= reach + 1e-3f);
		}
	}
}
