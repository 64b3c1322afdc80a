using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Describes an agent class to generate: its name, its base class and the trees it runs.
	/// </summary>
	[ProtoContract(Name = @"AgentBlueprint")]
	internal class AgentBlueprint : Asset
	{
		[ProtoMember(1, Name = @"Name")]
		internal string m_Name;
		[ProtoMember(2, Name = @"BaseClass")]
		internal string m_BaseClass = "MonoBehaviour";
		[ProtoMember(3, AsReference = true, Name = @"SupportedTrees")]
		internal List<Tree> m_SupportedTrees = new List<Tree>();

		internal AgentBlueprint()
		{
		}

		public AgentBlueprint(string name)
		{
			m_Name = name;
		}

		/// <summary>
		/// Copies another blueprint, supporting the same trees, into the library under the given
		/// name.
		/// </summary>
		public AgentBlueprint(string name, AgentBlueprint original, Library library)
			: this(name)
		{
			m_BaseClass = original.m_BaseClass;
			m_SupportedTrees.AddRange(original.m_SupportedTrees);
			library.Add(this);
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

		public string BaseClass
		{
			get { return m_BaseClass; }
			set
			{
				if (m_BaseClass == value)
				{
					return;
				}
				m_BaseClass = value;
				IsDirty = true;
			}
		}

		public ReadOnlyCollection<Tree> SupportedTrees
		{
			get { return m_SupportedTrees.AsReadOnly(); }
		}

		/// <summary>
		/// Appends a tree to the supported list, once.
		/// </summary>
		public Tree Add(Tree tree)
		{
			if (m_SupportedTrees.Contains(tree))
			{
				return tree;
			}
			m_SupportedTrees.Add(tree);
			IsDirty = true;
			return tree;
		}

		public bool Remove(Tree tree)
		{
			if (!m_SupportedTrees.Remove(tree))
			{
				return false;
			}
			IsDirty = true;
			return true;
		}
	}
}
