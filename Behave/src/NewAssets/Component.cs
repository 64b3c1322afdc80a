using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A node of a tree. Include tags 101 to 103 select the stored subtype and are part of the saved
	/// format.
	/// </summary>
	[ProtoContract(Name = @"Component")]
	[ProtoInclude(101, typeof(OutputComponent))]
	[ProtoInclude(102, typeof(Reference))]
	[ProtoInclude(103, typeof(Action))]
	internal abstract class Component : Node
	{
		[ProtoMember(1, AsReference = true, Name = @"Tree")]
		internal Tree m_Tree;
		[ProtoMember(2, AsReference = true, Name = @"Input")]
		internal Connection m_Input;
		[ProtoMember(3, Name = @"Invert")]
		internal bool m_Invert;
		[ProtoMember(4, Name = @"Instant")]
		internal bool m_Instant;
		[ProtoMember(5, Name = @"Context")]
		internal string m_Context = String.Empty;
		[ProtoMember(6, Name = @"Comment")]
		internal string m_Comment = String.Empty;
		[ProtoMember(7, AsReference = true, Name = @"Parameters")]
		internal List<Parameter> m_Parameters = new List<Parameter>();

		internal Component()
		{
		}

		/// <summary>
		/// Creates the component as a member of the given tree.
		/// </summary>
		public Component(Tree tree)
		{
			Join(tree);
		}

		/// <summary>
		/// Copies the settings and parameters of another component into a new member of the given
		/// tree. Subclasses copy what hangs below it.
		/// </summary>
		public Component(Component original, Tree tree)
			: base(original)
		{
			Join(tree);
			m_Invert = original.m_Invert;
			m_Instant = original.m_Instant;
			m_Context = original.m_Context;
			m_Comment = original.m_Comment;
			foreach (Parameter parameter in original.m_Parameters)
			{
				new Parameter(parameter, this);
			}
		}

		public Component(Behave.Assets.Component original, Dictionary<Behave.Assets.Tree, Tree> treeMapping, Tree tree)
		{
			Join(tree);
		}

		private void Join(Tree tree)
		{
			m_Tree = tree;
			tree.m_Components.Add(this);
			tree.IsDirty = true;
		}

		/// <summary>
		/// Makes a copy of the same subtype in the given tree, with everything below it.
		/// </summary>
		public static Component Copy(Component original, Tree tree)
		{
			return (Component)Activator.CreateInstance(original.GetType(), original, tree);
		}

		/// <summary>
		/// Converts an old-format component into the new type of the same name, with everything
		/// below it.
		/// </summary>
		public static Component Copy(Behave.Assets.Component original, Dictionary<Behave.Assets.Tree, Tree> treeMapping, Tree tree)
		{
			Type type = typeof(Component).Assembly.GetType(typeof(Component).Namespace + "." + original.GetType().Name, true);
			return (Component)Activator.CreateInstance(type, original, treeMapping, tree);
		}

		/// <summary>
		/// Unlinks a component from its input and its children, which stay in the tree unattached,
		/// and takes it out of its tree.
		/// </summary>
		public static void Delete(Component component)
		{
			Connection input = component.m_Input;
			if (input != null)
			{
				if (input.m_From != null)
				{
					input.m_From.RemoveOutput(input);
				}
				else if (component.m_Tree.m_BaseConnection == input)
				{
					component.m_Tree.BaseConnection = null;
				}
				component.Input = null;
			}
			OutputComponent output = component as OutputComponent;
			if (output != null)
			{
				List<Connection> links = output.Output.ToList();
				DecoratorComponent decorator = output as DecoratorComponent;
				if (decorator != null && decorator.Control != null)
				{
					links.Add(decorator.Control);
				}
				foreach (Connection link in links)
				{
					output.RemoveOutput(link);
					link.To.Input = null;
				}
			}
			component.m_Tree.Remove(component);
		}

		/// <summary>
		/// Parameters are stored without their owner, which these hooks clear and restore.
		/// </summary>
		internal virtual void OnDeserialized()
		{
			foreach (Parameter parameter in m_Parameters)
			{
				parameter.m_Component = this;
			}
		}

		internal virtual void OnPreSerialization()
		{
			foreach (Parameter parameter in m_Parameters)
			{
				parameter.m_Component = null;
			}
		}

		internal virtual void OnPostSerialisation()
		{
			OnDeserialized();
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || m_Parameters.Any(p => p.IsDirty); }
			set
			{
				if (!value)
				{
					foreach (Parameter parameter in m_Parameters)
					{
						parameter.IsDirty = false;
					}
				}
				base.IsDirty = value;
			}
		}

		public Tree Tree
		{
			get { return m_Tree; }
		}

		public Connection Input
		{
			get { return m_Input; }
			set
			{
				if (m_Input == value)
				{
					return;
				}
				m_Input = value;
				IsDirty = true;
			}
		}

		public string Context
		{
			get { return m_Context; }
			set
			{
				if (m_Context == value)
				{
					return;
				}
				m_Context = value;
				IsDirty = true;
			}
		}

		public ReadOnlyCollection<Parameter> Parameters
		{
			get { return m_Parameters.AsReadOnly(); }
		}

		public Parameter Add(Parameter parameter)
		{
			if (m_Parameters.Contains(parameter))
			{
				return parameter;
			}
			m_Parameters.Add(parameter);
			IsDirty = true;
			return parameter;
		}

		public int ParameterID(Parameter parameter)
		{
			return m_Parameters.IndexOf(parameter);
		}

		public abstract string Description
		{
			get;
		}
	}
}
