using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Tells a monitor that a tree is gone.
	/// </summary>
	[ProtoContract(Name = @"RemoveTree")]
	public class RemoveTree : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }
	}
}
