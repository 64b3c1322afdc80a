using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a break point to be enabled or disabled.
	/// </summary>
	[ProtoContract(Name = @"UpdateBreakPoint")]
	public class UpdateBreakPoint : ProtocolMessage
	{
		[ProtoMember(1, Name = @"TreeID")]
		public int TreeID { get; set; }

		[ProtoMember(2, Name = @"ComponentID")]
		public int ComponentID { get; set; }

		[ProtoMember(3, Name = @"Enabled")]
		public bool Enabled { get; set; }
	}
}
