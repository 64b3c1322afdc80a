using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Marks the end of the state sent to a newly connected monitor.
	/// </summary>
	[ProtoContract(Name = @"InitialStateEnd")]
	public class InitialStateEnd : ProtocolMessage
	{
	}
}
