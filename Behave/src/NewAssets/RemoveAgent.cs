using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Tells a monitor that an agent is gone.
	/// </summary>
	[ProtoContract(Name = @"RemoveAgent")]
	public class RemoveAgent : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }
	}
}
