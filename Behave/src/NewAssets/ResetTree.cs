using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a tree to be reset.
	/// </summary>
	[ProtoContract(Name = @"ResetTree")]
	public class ResetTree : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }
	}
}
