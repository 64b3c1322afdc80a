using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A behaviour tree of a library: its components, the connection to its root, and its tick
	/// frequency.
	/// </summary>
	[ProtoContract(Name = @"Tree")]
	internal class Tree : Asset
	{
		[ProtoMember(1, AsReference = true, Name = @"Library")]
		internal Library m_Library;
		[ProtoMember(2, Name = @"Name")]
		internal string m_Name;
		[ProtoMember(3, AsReference = true, Name = @"Components")]
		internal List<Component> m_Components = new List<Component>();
		[ProtoMember(4, AsReference = true, Name = @"BaseConnection")]
		internal Connection m_BaseConnection;
		[ProtoMember(5, Name = @"Frequency")]
		internal float m_Frequency;
		[ProtoMember(6, Name = @"Comment")]
		internal string m_Comment = String.Empty;

		internal Tree()
		{
		}

		/// <summary>
		/// Creates an empty tree and adds it to the library.
		/// </summary>
		public Tree(string name, Library library)
		{
			m_Name = name;
			m_Library = library;
			library.Add(this);
		}

		/// <summary>
		/// Copies another tree, every component included, into the library under the given name.
		/// </summary>
		public Tree(string name, Tree original, Library library)
			: this(name, library)
		{
			m_Frequency = original.m_Frequency;
			m_Comment = original.m_Comment;
			foreach (Component root in original.m_Components.Where(c => c.Input == null || c.Input == original.m_BaseConnection).ToList())
			{
				Component copy = Component.Copy(root, this);
				if (root.Input != null)
				{
					m_BaseConnection = new Connection(null, copy, false);
				}
			}
		}

		/// <summary>
		/// Converts the content of an old-format tree; the mapping resolves trees it refers to.
		/// </summary>
		public void ConvertFrom(Behave.Assets.Tree original, Dictionary<Behave.Assets.Tree, Tree> treeMapping)
		{
			if (original.BaseConnection != null)
			{
				m_BaseConnection = new Connection(null, Component.Copy(original.BaseConnection.To, treeMapping, this), false);
			}
		}

		/// <summary>
		/// Components are stored without their tree, which these hooks clear and restore.
		/// </summary>
		internal void OnDeserialized()
		{
			foreach (Component component in m_Components)
			{
				component.m_Tree = this;
			}
		}

		internal void OnPreSerialization()
		{
			foreach (Component component in m_Components)
			{
				component.m_Tree = null;
			}
		}

		internal void OnPostSerialisation()
		{
			OnDeserialized();
		}

		public string Name
		{
			get { return m_Name; }
			set
			{
				if (m_Name == value)
				{
					return;
				}
				m_Name = value;
				IsDirty = true;
			}
		}

		public Connection BaseConnection
		{
			get { return m_BaseConnection; }
			set
			{
				if (m_BaseConnection == value)
				{
					return;
				}
				m_BaseConnection = value;
				IsDirty = true;
			}
		}

		public ReadOnlyCollection<Component> Components
		{
			get { return m_Components.AsReadOnly(); }
		}

		public bool Remove(Component component)
		{
			if (!m_Components.Remove(component))
			{
				return false;
			}
			IsDirty = true;
			return true;
		}

		public IEnumerable<Parameter> Parameters
		{
			get { return m_Components.SelectMany(c => c.Parameters); }
		}

		/// <summary>
		/// Tries prefix1, prefix2 and so on until no parameter of the tree has that name.
		/// </summary>
		public string GetUniqueParameterName(string prefix)
		{
			int id = 1;
			while (Parameters.Any(p => p.Name == prefix + id))
			{
				id += 1;
			}
			return prefix + id;
		}

		/// <summary>
		/// Dirty if the tree or any component or its base connection is; clearing clears them all.
		/// </summary>
		public override bool IsDirty
		{
			get { return m_IsDirty || m_Components.Any(c => c.IsDirty) || (m_BaseConnection != null && m_BaseConnection.IsDirty); }
			set
			{
				if (!value)
				{
					foreach (Component component in m_Components)
					{
						component.IsDirty = false;
					}
					if (m_BaseConnection != null)
					{
						m_BaseConnection.IsDirty = false;
					}
				}
				m_IsDirty = value;
			}
		}
	}
}
