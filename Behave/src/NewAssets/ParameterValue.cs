using System;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// The value a Reference hands to one parameter of its target tree.
	/// </summary>
	[ProtoContract(Name = @"ParameterValue")]
	internal class ParameterValue
	{
		[ProtoMember(1, AsReference = true, Name = @"Parameter")]
		internal Parameter m_Parameter;
		[ProtoMember(2, Name = @"StringValue")]
		internal string m_StringValue = String.Empty;
		[ProtoMember(3, Name = @"FloatValue")]
		internal float m_FloatValue;

		internal ParameterValue()
		{
		}

		public ParameterValue(ParameterValue original)
		{
			m_Parameter = original.m_Parameter;
			m_StringValue = original.m_StringValue;
			m_FloatValue = original.m_FloatValue;
		}
	}
}
