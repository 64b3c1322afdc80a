using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Asks for the result of an action of a tree to be overridden.
	/// </summary>
	[ProtoContract(Name = @"AddOverride")]
	public class AddOverride : ProtocolMessage
	{
		[ProtoMember(1, Name = @"TreeID")]
		public int TreeID { get; set; }

		[ProtoMember(2, Name = @"Name")]
		public string Name { get; set; }

		[ProtoMember(3, Name = @"Value")]
		public int Value { get; set; }

		[ProtoMember(4, Name = @"Enabled")]
		public bool Enabled { get; set; }
	}
}
