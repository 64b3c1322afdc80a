using System.Net;
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Announces the endpoint on which the debugger accepts monitor connections.
	/// </summary>
	[ProtoContract(Name = @"BroadcastAvailable")]
	public class BroadcastAvailable : ProtocolMessage
	{
		public BroadcastAvailable()
		{
		}

		public BroadcastAvailable(IPEndPoint endPoint)
		{
			IP = endPoint.Address.GetAddressBytes();
			Port = endPoint.Port;
		}

		[ProtoMember(1, Name = @"IP")]
		public byte[] IP { get; set; }

		[ProtoMember(2, Name = @"Port")]
		public int Port { get; set; }
	}
}
