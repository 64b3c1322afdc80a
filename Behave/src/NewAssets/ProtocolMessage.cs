using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Base of every message between the debugger and its monitors. Fields a peer does not know
	/// are kept as extension data and written back out.
	/// </summary>
	public abstract class ProtocolMessage : Extensible
	{
	}
}
