using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A link from an output component to a child, either one of its outputs or a decorator's
	/// control. A tree's base connection has no source.
	/// </summary>
	[ProtoContract(Name = @"Connection")]
	internal class Connection : Asset
	{
		[ProtoMember(1, AsReference = true, Name = @"From")]
		internal OutputComponent m_From;
		[ProtoMember(2, AsReference = true, Name = @"To")]
		internal Component m_To;
		[ProtoMember(3, Name = @"Control")]
		internal bool m_Control;
		/// <summary>
		/// Left false here, since only true is written: a connection read back keeps what was saved.
		/// </summary>
		[ProtoMember(4, Name = @"Enabled")]
		internal bool m_Enabled;

		internal Connection()
		{
		}

		/// <summary>
		/// Registers with the source, as its control or as one of its outputs, and becomes the
		/// target's input.
		/// </summary>
		public Connection(OutputComponent from, Component to, bool control)
		{
			m_From = from;
			m_To = to;
			m_Control = control;
			m_Enabled = true;
			if (from != null)
			{
				if (control)
				{
					((DecoratorComponent)from).Control = this;
				}
				else
				{
					from.AddOutput(this);
				}
			}
			to.Input = this;
		}

		public OutputComponent From
		{
			get { return m_From; }
		}

		public Component To
		{
			get { return m_To; }
		}

		public bool Enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				IsDirty = true;
			}
		}
	}
}
