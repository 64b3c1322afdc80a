using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Announces an agent to a monitor.
	/// </summary>
	[ProtoContract(Name = @"AddAgent")]
	public class AddAgent : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }

		[ProtoMember(2, Name = @"Name")]
		public string Name { get; set; }
	}
}
