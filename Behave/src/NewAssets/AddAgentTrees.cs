using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Lists the trees an agent runs.
	/// </summary>
	[ProtoContract(Name = @"AddAgentTrees")]
	public class AddAgentTrees : ProtocolMessage
	{
		[ProtoMember(1, Name = @"ID")]
		public int ID { get; set; }

		[ProtoMember(2, Name = @"TreeIDs")]
		public int[] TreeIDs { get; set; }
	}
}
