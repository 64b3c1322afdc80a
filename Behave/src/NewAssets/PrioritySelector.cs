using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A selector whose outputs each carry a priority name; the agent picks which to run. The i-th
	/// name labels the i-th output, and every change to the outputs keeps the two lists in step.
	/// </summary>
	[ProtoContract(Name = @"PrioritySelector")]
	internal class PrioritySelector : OutputComponent
	{
		private const string kDefaultOutputName = "NewPriority";

		[ProtoMember(1, Name = @"OutputNames")]
		internal List<string> m_OutputNames = new List<string>();

		internal PrioritySelector()
		{
		}

		public PrioritySelector(Tree tree)
			: base(tree)
		{
		}

		public PrioritySelector(PrioritySelector original, Tree tree)
			: base(original, tree)
		{
			m_OutputNames = new List<string>(original.m_OutputNames);
		}

		public List<string> OutputNames
		{
			get { return m_OutputNames; }
		}

		/// <summary>
		/// Makes a change to the outputs, then lines the names up with them again: each remaining
		/// output keeps its name, and a new one gets the default.
		/// </summary>
		private T Relabelled<T>(Func<T> change)
		{
			var labels = new Dictionary<Connection, string>();
			for (int i = 0; i < m_Output.Count; i++)
			{
				labels[m_Output[i]] = i < m_OutputNames.Count ? m_OutputNames[i] : kDefaultOutputName;
			}
			T result = change();
			m_OutputNames = m_Output.Select(c => labels.ContainsKey(c) ? labels[c] : kDefaultOutputName).ToList();
			return result;
		}

		public override Connection AddOutput(Connection connection)
		{
			return Relabelled(() => base.AddOutput(connection));
		}

		public override bool RemoveOutput(Connection connection)
		{
			return Relabelled(() => base.RemoveOutput(connection));
		}

		public override bool MoveBack(Connection connection)
		{
			return Relabelled(() => base.MoveBack(connection));
		}

		public override bool MoveForward(Connection connection)
		{
			return Relabelled(() => base.MoveForward(connection));
		}

		public override void PurgeSubTree()
		{
			base.PurgeSubTree();
			m_OutputNames.Clear();
		}

		public override string Description
		{
			get
			{
				return "Priority Selectors label each of their children with a priority name.\n\nWhen ticked, the Priority Selector asks the agent, through SelectTopPriority, which of the priorities of its children matters most, and ticks the child with that priority. The result of that child is returned.\n\nIf a different priority is selected while a child is Running, the running child is reset before the newly selected one is ticked.\n\nThe name of a priority can be resolved by casting the id to BL(YourLibraryName).Priorities.";
			}
		}
	}
}
