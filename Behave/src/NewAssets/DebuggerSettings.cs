/*
 * Holds two protobuf-serialized debugger options: whether to launch automatically, and a default
 * frequency that starts at 20. Each setter marks the asset dirty only when the value actually
 * changes.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"DebuggerSettings")]
	class DebuggerSettings : Asset
	{
		public DebuggerSettings() : base() { }

		[ProtoMember(1, Name = @"AutoLaunch")]
		internal bool m_AutoLaunch;

		[ProtoMember(2, Name = @"DefaultFrequency")]
		internal int m_DefaultFrequency = 20;

		public bool AutoLaunch
		{
			get { return m_AutoLaunch; }
			set
			{
				if (value == m_AutoLaunch)
				{
					return;
				}
				m_AutoLaunch = value;
				IsDirty = true;
			}
		}

		public int DefaultFrequency
		{
			get { return m_DefaultFrequency; }
			set
			{
				if (value == m_DefaultFrequency)
				{
					return;
				}
				m_DefaultFrequency = value;
				IsDirty = true;
			}
		}
	}
}
