using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Announces a tree to a monitor, with its asset data and the library's action names.
	/// </summary>
	[ProtoContract(Name = @"AddTree")]
	public class AddTree : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }

		[ProtoMember(2, Name = @"Name")]
		public string Name { get; set; }

		[ProtoMember(3, Name = @"AssetData")]
		public byte[] AssetData { get; set; }

		[ProtoMember(4, Name = @"LibraryActionNames")]
		public string[] LibraryActionNames { get; set; }
	}
}
