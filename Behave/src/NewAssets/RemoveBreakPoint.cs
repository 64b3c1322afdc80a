using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a break point to be removed.
	/// </summary>
	[ProtoContract(Name = @"RemoveBreakPoint")]
	public class RemoveBreakPoint : ProtocolMessage
	{
		[ProtoMember(1, Name = @"TreeID")]
		public int TreeID { get; set; }

		[ProtoMember(2, Name = @"ComponentID")]
		public int ComponentID { get; set; }
	}
}
