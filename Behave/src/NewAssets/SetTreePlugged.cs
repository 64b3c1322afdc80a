using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for a tree to be plugged or unplugged.
	/// </summary>
	[ProtoContract(Name = @"SetTreePlugged")]
	public class SetTreePlugged : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }

		[ProtoMember(2, Name = @"Plugged")]
		public bool Plugged { get; set; }
	}
}
