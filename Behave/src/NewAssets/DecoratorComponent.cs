/*
 * Abstract base for decorator nodes that have one output and one optional control connection; the
 * protobuf includes let Interrupter and Repeater be serialized through this type. The copy and
 * conversion constructors link this node to a copy of the original's control target. The dirty
 * state combines the node's own flag with the control connection's, and both removal and subtree
 * purging clear the control link.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"DecoratorComponent")]
	[ProtoInclude(101, typeof(Interrupter))]
	[ProtoInclude(102, typeof(Repeater))]
	abstract class DecoratorComponent : OutputComponent
	{
		/// <summary>
		/// Serialized as a reference, so a shared Connection object is tracked by identity rather
		/// than written out twice.
		/// </summary>
		[ProtoMember(1, AsReference = true, Name = @"Control")]
		internal Connection m_Control;
		internal DecoratorComponent()
		{ }

		public DecoratorComponent(Tree tree)
			: base(tree)
		{
		}

		public DecoratorComponent(DecoratorComponent original, Tree tree)
			: base(original, tree)
		{
			if(original.m_Control != null)
			{
				// Copies the control target into the new tree and links it to this node with a new
				// Connection, passing true.
				new Connection(this, Copy(original.m_Control.To, tree), true);
			}
		}

		public DecoratorComponent(Behave.Assets.DecoratorComponent original, Dictionary<Behave.Assets.Tree, Tree> treeMapping, Tree tree)
			: base(original, treeMapping, tree)
		{
			if (original.Control != null)
			{
				new Connection(this, Copy(original.Control.To, treeMapping, tree), true);
			}
		}

		public override bool IsDirty
		{
			// The node counts as dirty if either the node itself or its control connection is
			// dirty.
			get { return base.IsDirty || (m_Control != null && m_Control.IsDirty); }
			set
			{
				// Clearing the flag also clears it on the control connection; setting it to true
				// marks only this node.
				if (!value && m_Control != null)
				{
					m_Control.IsDirty = false;
				}
				base.IsDirty = value;
			}
		}

		public Connection Control
		{
			get { return m_Control; }
			set
			{
				if (m_Control == value)
				{
					return;
				}
				m_Control = value;
				IsDirty = true;
			}
		}

		public override Connection AddOutput(Connection connection)
		{
			if (Output.Count == 0)
			{
				SelectedOutput = connection;
				return base.AddOutput(connection);
			}
			return null;
		}

		public override bool RemoveOutput(Connection connection)
		{
			// The control link is dropped here and true is returned without calling the base; any
			// other connection goes through the base removal.
			if (m_Control == connection)
			{
				m_Control = null;
				return true;
			}
			return base.RemoveOutput(connection);
		}

		public override void PurgeSubTree()
		{
			base.PurgeSubTree();

			if (m_Control != null)
			{
				// Detaches the control target and removes it from the tree, then recurses when
				// that target has outputs of its own, so the whole control branch is removed.
				m_Control.To.Input = null;
				Tree.Remove(m_Control.To);
				OutputComponent output = m_Control.To as OutputComponent;
				if (output != null)
				{
					output.PurgeSubTree();
				}
				m_Control = null;
			}
		}
	}
}
