using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Tells a monitor a tree's active component and plugged state, and those of its active subtree.
	/// </summary>
	[ProtoContract(Name = @"UpdateTree")]
	public class UpdateTree : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }

		[ProtoMember(2, Name = @"ActiveComponentID")]
		public int ActiveComponentID { get; set; }

		[ProtoMember(3, Name = @"Plugged")]
		public bool Plugged { get; set; }

		[ProtoMember(4, Name = @"SubtreeUpdate")]
		public UpdateTree SubtreeUpdate { get; set; }
	}
}
