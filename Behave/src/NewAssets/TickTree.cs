using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a tree to be ticked, plugged or not.
	/// </summary>
	[ProtoContract(Name = @"TickTree")]
	public class TickTree : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }
	}
}
