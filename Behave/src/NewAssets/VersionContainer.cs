/*
 * Serializes a single version number, so that Valid can report whether the stored data matches
 * serialization version 1.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"VersionContainer")]
	class VersionContainer
	{
		const int kSerializationVersion = 1;

		public VersionContainer()
		{
		}

		[ProtoMember(1, Name = @"Version")]
		internal int m_Version = kSerializationVersion;

		public int Version
		{
			get { return m_Version; }
		}

		public bool Valid
		{
			get { return m_Version == kSerializationVersion; }
		}
	}
}
