using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for an override to be removed.
	/// </summary>
	[ProtoContract(Name = @"RemoveOverride")]
	public class RemoveOverride : ProtocolMessage
	{
		[ProtoMember(1, Name = @"TreeID")]
		public int TreeID { get; set; }

		[ProtoMember(2, Name = @"Name")]
		public string Name { get; set; }
	}
}
