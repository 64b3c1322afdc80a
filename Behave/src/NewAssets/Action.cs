/*
 * Keeps an action leaf's name and its string and float parameters as protobuf members 1 to 3, and
 * Component stores Action under include tag 103, so these numbers belong to the saved format.
 * Edits go through the properties so that the tree's dirty check, which reads each component, sees
 * them.
 */
using System;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A leaf that runs a named action of the agent, with two free-form parameters. Each setter
	/// marks the component dirty only when the value actually changes.
	/// </summary>
	[ProtoContract(Name = @"Action")]
	internal class Action : Component
	{
		[ProtoMember(1, Name = @"Name")]
		internal string m_Name = "NewAction";
		[ProtoMember(2, Name = @"StringParameter")]
		internal string m_StringParameter = String.Empty;
		[ProtoMember(3, Name = @"FloatParameter")]
		internal float m_FloatParameter = 0;

		/// <summary>
		/// Used when a saved library is read. It joins no tree, and Tree.OnDeserialized sets m_Tree
		/// afterwards.
		/// </summary>
		internal Action()
		{
		}

		public Action(Tree tree)
			: base(tree)
		{
		}

		/// <summary>
		/// Component.Copy builds copies by reflection with an (Action, Tree) argument pair, so this
		/// signature must stay. The base has already joined the tree and copied the parameters
		/// before the three fields are set.
		/// </summary>
		public Action(Action original, Tree tree)
			: base(original, tree)
		{
			m_Name = original.m_Name;
			m_StringParameter = original.m_StringParameter;
			m_FloatParameter = original.m_FloatParameter;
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

		public string StringParameter
		{
			get { return m_StringParameter; }
			set
			{
				if (m_StringParameter == value)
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
				// Float == is exact, so assigning the same value is no change. NaN never equals
				// itself, though, so assigning NaN marks the action dirty every time.
				if (m_FloatParameter == value)
				{
					return;
				}
				m_FloatParameter = value;
				IsDirty = true;
			}
		}

		public override string Description
		{
			get
			{
				return "When Actions are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is defined, the default Tick method defined in IAgent is used and if a forward is set up then that is used instead. The Action id and its parameters will be given in this call (if applicable) and if this is the first call to the Action (and not a return call through a Running state), the init boolean will be set to true (if applicable) - otherwise false.\n\nThe Action returns whatever its tick returns: Success, Failure or Running.\n\nThe name of the Action can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Actions.";
			}
		}
	}
}
