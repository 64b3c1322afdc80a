using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Base of every editable part of a library. The dirty flag tells the editor what needs saving;
	/// subclasses fold their owned parts into it.
	/// </summary>
	[ProtoContract(Name = @"Asset")]
	internal abstract class Asset
	{
		internal bool m_IsDirty;

		internal Asset()
		{
		}

		public virtual bool IsDirty
		{
			get { return m_IsDirty; }
			set { m_IsDirty = value; }
		}
	}
}
