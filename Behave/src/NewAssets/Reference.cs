/*
 * Stores the tree a Reference runs and the values it hands to that tree's parameters. Component
 * stores Reference under include tag 102. Target is kept as a protobuf reference, so the saved
 * data points at the library's shared tree rather than at a copy.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Runs another tree of the library in place, handing values to its parameters.
	/// </summary>
	[ProtoContract(Name = @"Reference")]
	internal class Reference : Component
	{
		[ProtoMember(1, AsReference = true, Name = @"Target")]
		internal Tree m_Target;
		[ProtoMember(2, AsReference = true, Name = @"ParameterValues")]
		internal List<ParameterValue> m_ParameterValues = new List<ParameterValue>();

		internal Reference()
		{
		}

		public Reference(Tree tree)
			: base(tree)
		{
		}

		public Reference(Reference original, Tree tree)
			: base(original, tree)
		{
			// The copy targets the same tree. Each ParameterValue is duplicated, so editing the
			// copy's values leaves the original's alone, though both still name the same Parameter
			// objects.
			m_Target = original.m_Target;
			m_ParameterValues = original.m_ParameterValues.Select(v => new ParameterValue(v)).ToList();
		}

		public Tree Target
		{
			get { return m_Target; }
			set
			{
				if (m_Target == value)
				{
					return;
				}
				m_Target = value;
				IsDirty = true;
			}
		}

		public override string Description
		{
			get
			{
				return "References tick another tree of the library as if its root were connected in their place.\n\nThe result of the referenced tree is returned by the Reference. Values given for the parameters of the referenced tree are passed along with each tick.\n\nWhile the referenced tree runs, Tree.ActiveReferenceTree gives the running instance of it.";
			}
		}
	}
}
