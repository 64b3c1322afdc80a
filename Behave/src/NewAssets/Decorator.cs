/*
 * Defines a serializable decorator node that carries a name, a string parameter and a float
 * parameter. An instance can be created empty, attached to a tree, copied from another decorator
 * into a tree, or converted from a Behave.Assets.Decorator using a mapping from old trees to new
 * ones. Setters flag the node dirty only on a real change, and the node keeps at most one output
 * connection.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Behave.NewAssets
{
	[Deprecated]
	[ProtoContract(Name = @"Decorator")]
	class Decorator : OutputComponent
	{
		[ProtoMember(1, Name = @"Name")]
		internal string m_Name = "NewDecorator";
		[ProtoMember(2, Name = @"StringParameter")]
		internal string m_StringParameter = String.Empty;
		[ProtoMember(3, Name = @"FloatParameter")]
		internal float m_FloatParameter = 0;

		/// <summary>
		/// Leaves the field defaults in place, so a bare instance is named NewDecorator and has an
		/// empty string parameter and a zero float.
		/// </summary>
		internal Decorator()
		{
		}

		public Decorator(Tree tree)
			:base(tree)
		{
		}

		/// <summary>
		/// Copies the three fields by value; the original and the target tree are also passed to
		/// the base constructor.
		/// </summary>
		public Decorator(Decorator original, Tree tree)
			:base(original, tree)
		{
			m_Name = original.m_Name;
			m_StringParameter = original.m_StringParameter;
			m_FloatParameter = original.m_FloatParameter;
		}

		/// <summary>
		/// Reads the older asset through its public properties; treeMapping goes to the base
		/// constructor along with the target tree.
		/// </summary>
		public Decorator(Behave.Assets.Decorator original, Dictionary<Behave.Assets.Tree, Tree> treeMapping, Tree tree)
			:base(original, treeMapping, tree)
		{
			m_Name = original.Name;
			m_StringParameter = original.StringParameter;
			m_FloatParameter = original.FloatParameter;
		}

		public string Name
		{
			get { return m_Name; }
			set
			{
				if(m_Name == value)
				{
					return;
				}
				m_Name = value;
				IsDirty = true;
			}
		}

		public string StringParameter
		{
			get { return m_StringParameter; }
			set
			{
				if(m_StringParameter == value)
				{
					return;
				}
				m_StringParameter = value;
				IsDirty = true;
			}
		}

		public float FloatParameter
		{
			get { return m_FloatParameter; }
			set
			{
				if(m_FloatParameter == value)
				{
					return;
				}
				m_FloatParameter = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Returns fixed help text that explains how Success, Failure and Running from the agent
		/// call decide whether the child runs and what the node returns.
		/// </summary>
		public override string Description
		{
			get 
			{
				return "When Decorators are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is defined, the default Tick method defined in IAgent is used and if a forward is set up then that is used instead. The Decorator id and its parameters will be given in this call (if applicable) and if this is the first call to the Decorator (and not a return call through a Running state), the init boolean will be set to true (if applicable) - otherwise false.\n\nIf TickDecorator returns Success, the child of the Decorator will be ticked and the result of that tick will be returned by the Decorator.\n\nIf TickDecorator returns Failure, the child of the Decorator will not be ticked and the Decorator will return Success (task completed).\n\nIf TickDecorator returns Running, the child will be ticked and regardless of the result of this tick, the Decorator will return Running.\n\nThe name of the Decorator can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Decorators."; 
			}
		}
		
		/// <summary>
		/// Only the first output is accepted: it becomes the selected output and is added through
		/// the base. Any later call returns null and adds nothing.
		/// </summary>
		public override Connection AddOutput(Connection connection)
		{
			if(Output.Count == 0)
			{
				SelectedOutput = connection;
				return base.AddOutput(connection);
			}
			return null;
		}
	}
}
