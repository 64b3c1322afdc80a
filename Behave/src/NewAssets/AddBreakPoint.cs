using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a break point on a component of a tree.
	/// </summary>
	[ProtoContract(Name = @"AddBreakPoint")]
	public class AddBreakPoint : ProtocolMessage
	{
		[ProtoMember(1, Name = @"TreeID")]
		public int TreeID { get; set; }

		[ProtoMember(2, Name = @"ComponentID")]
		public int ComponentID { get; set; }
	}
}
