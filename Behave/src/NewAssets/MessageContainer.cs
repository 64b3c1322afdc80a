/*
 * Wraps exactly one protocol message in a protobuf envelope, where a required Type field names
 * which of seventeen optional payload fields holds it. Create picks the payload slot from the
 * message's runtime type, and each payload setter records its kind in Type when it is given a
 * non-null value. Message reads Type back and returns the matching field, so a message passed to
 * Create comes back as the same object from Message. The container is itself a ProtocolMessage but
 * refuses to hold another container.
 */
using System;
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"MessageContainer")]
	public class MessageContainer : ProtocolMessage
	{
		/// <summary>
		/// Discriminator backing field; it holds default(MessageType) until a payload is assigned
		/// or a value is read from the stream.
		/// </summary>
		private MessageType m_MessageType;
		/// <summary>
		/// Tag 1 is marked required, so every serialized container carries its kind. Type can also
		/// be set directly, which neither checks nor clears the payload fields.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = @"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public MessageType Type
		{
			get { return m_MessageType; }
			set { m_MessageType = value; }
		}

		/// <summary>
		/// Every payload follows the same pattern: a private field plus a property on a fixed tag
		/// from 2 to 18. These tags identify fields in serialized data, so renumbering one stops
		/// older data from reading back into the same slot.
		/// </summary>
		private BroadcastAvailable m_BroadcastAvailable;
		[ProtoMember(2, IsRequired = false, Name = @"BroadcastAvailable", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public BroadcastAvailable BroadcastAvailable
		{
			get { return m_BroadcastAvailable; }
			set
			{
				m_BroadcastAvailable = value;
				// Only a non-null value updates Type. Assigning null clears the field but leaves
				// Type unchanged, so Message would then return null for that kind.
				if(value != null)
				{
					Type = MessageType.BroadcastAvailable;
				}
			}
		}

		private InitialStateEnd m_InitialStateEnd;
		[ProtoMember(3, IsRequired = false, Name = @"InitialStateEnd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public InitialStateEnd InitialStateEnd
		{
			get { return m_InitialStateEnd; }
			set
			{
				m_InitialStateEnd = value;
				if(value != null)
				{
					Type = MessageType.InitialStateEnd;
				}
			}
		}

		private AddAgent m_AddAgent;
		[ProtoMember(4, IsRequired = false, Name = @"AddAgent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public AddAgent AddAgent
		{
			get { return m_AddAgent; }
			set
			{
				m_AddAgent = value;
				if(value != null)
				{
					Type = MessageType.AddAgent;
				}
			}
		}

		/// <summary>
		/// If two payloads are set, Type follows the last non-null one. For example, setting
		/// AddAgent and then AddTree leaves both fields filled, but Message returns only the
		/// AddTree value.
		/// </summary>
		private AddTree m_AddTree;
		[ProtoMember(5, IsRequired = false, Name = @"AddTree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public AddTree AddTree
		{
			get { return m_AddTree; }
			set {
				m_AddTree = value;
				if(value != null)
				{
					Type = MessageType.AddTree;
				}
			}
		}

		private AddAgentTrees m_AddAgentTrees;
		[ProtoMember(6, IsRequired = false, Name = @"AddAgentTrees", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public AddAgentTrees AddAgentTrees
		{
			get { return m_AddAgentTrees; }
			set
			{
				m_AddAgentTrees = value;
				if(value != null)
				{
					Type = MessageType.AddAgentTrees;
				}
			}
		}

		private UpdateTree m_UpdateTree;
		[ProtoMember(7, IsRequired = false, Name = @"UpdateTree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public UpdateTree UpdateTree
		{
			get { return m_UpdateTree; }
			set
			{
				m_UpdateTree = value;
				if(value != null)
				{
					Type = MessageType.UpdateTree;
				}
			}
		}

		private SetTreePlugged m_SetTreePlugged;
		[ProtoMember(8, IsRequired = false, Name = @"SetTreePlugged", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public SetTreePlugged SetTreePlugged
		{
			get { return m_SetTreePlugged; }
			set
			{
				m_SetTreePlugged = value;
				if(value != null)
				{
					Type = MessageType.SetTreePlugged;
				}
			}
		}

		private TickTree m_TickTree;
		[ProtoMember(9, IsRequired = false, Name = @"TickTree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public TickTree TickTree
		{
			get { return m_TickTree; }
			set
			{
				m_TickTree = value;
				if(value != null)
				{
					Type = MessageType.TickTree;
				}
			}
		}

		private ResetTree m_ResetTree;
		[ProtoMember(10, IsRequired = false, Name = @"ResetTree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public ResetTree ResetTree
		{
			get { return m_ResetTree; }
			set
			{
				m_ResetTree = value;
				if(value != null)
				{
					Type = MessageType.ResetTree;
				}
			}
		}

		private AddOverride m_AddOverride;
		[ProtoMember(11, IsRequired = false, Name = @"AddOverride", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public AddOverride AddOverride
		{
			get { return m_AddOverride; }
			set {
				m_AddOverride = value;
				if(value != null)
				{
					Type = MessageType.AddOverride;
				}
			}
		}

		private RemoveOverride m_RemoveOverride;
		[ProtoMember(12, IsRequired = false, Name = @"RemoveOverride", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RemoveOverride RemoveOverride
		{
			get { return m_RemoveOverride; }
			set {
				m_RemoveOverride = value;
				if(value != null)
				{
					Type = MessageType.RemoveOverride;
				}
			}
		}

		private UpdateOverride m_UpdateOverride;
		[ProtoMember(13, IsRequired = false, Name = @"UpdateOverride", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public UpdateOverride UpdateOverride
		{
			get { return m_UpdateOverride; }
			set {
				m_UpdateOverride = value;
				if(value != null)
				{
					Type = MessageType.UpdateOverride;
				}
			}
		}

		private RemoveTree m_RemoveTree;
		[ProtoMember(14, IsRequired = false, Name = @"RemoveTree", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RemoveTree RemoveTree
		{
			get { return m_RemoveTree; }
			set {
				m_RemoveTree = value;
				if(value != null)
				{
					Type = MessageType.RemoveTree;
				}
			}
		}

		private RemoveAgent m_RemoveAgent;
		[ProtoMember(15, IsRequired = false, Name = @"RemoveAgent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RemoveAgent RemoveAgent
		{
			get { return m_RemoveAgent; }
			set {
				m_RemoveAgent = value;
				if (value != null)
				{
					Type = MessageType.RemoveAgent;
				}
			}
		}

		private AddBreakPoint m_AddBreakPoint;
		[ProtoMember(16, IsRequired = false, Name = @"AddBreakPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public AddBreakPoint AddBreakPoint
		{
			get { return m_AddBreakPoint; }
			set
			{
				m_AddBreakPoint = value;
				if( value != null)
				{
					Type = MessageType.AddBreakPoint;
				}
			}
		}

		private RemoveBreakPoint m_RemoveBreakPoint;
		[ProtoMember(17, IsRequired = false, Name = @"RemoveBreakPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RemoveBreakPoint RemoveBreakPoint
		{
			get { return m_RemoveBreakPoint; }
			set
			{
				m_RemoveBreakPoint = value;
				if (value != null)
				{
					Type = MessageType.RemoveBreakPoint;
				}
			}
		}

		/// <summary>
		/// Tag 18 is the highest payload tag. Adding another kind takes its own field and property,
		/// a case in Message and a branch in Create; otherwise Create throws for it.
		/// </summary>
		private UpdateBreakPoint m_UpdateBreakPoint;
		[ProtoMember(18, IsRequired = false, Name = @"UpdateBreakPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public UpdateBreakPoint UpdateBreakPoint
		{
			get { return m_UpdateBreakPoint; }
			set
			{
				m_UpdateBreakPoint = value;
				if (value != null)
				{
					Type = MessageType.UpdateBreakPoint;
				}
			}
		}

		public ProtocolMessage Message
		{
			get
			{
				// The choice depends on Type alone, never on which payload fields are non-null.
				switch(Type)
				{
					case MessageType.BroadcastAvailable:return BroadcastAvailable;
					case MessageType.InitialStateEnd:return InitialStateEnd;
					case MessageType.AddAgent: return AddAgent;
					case MessageType.AddTree: return AddTree;
					case MessageType.AddAgentTrees: return AddAgentTrees;
					case MessageType.UpdateTree: return UpdateTree;
					case MessageType.SetTreePlugged: return SetTreePlugged;
					case MessageType.TickTree: return TickTree;
					case MessageType.ResetTree: return ResetTree;
					case MessageType.AddOverride: return AddOverride;
					case MessageType.RemoveOverride: return RemoveOverride;
					case MessageType.UpdateOverride: return UpdateOverride;
					case MessageType.RemoveTree: return RemoveTree;
					case MessageType.RemoveAgent: return RemoveAgent;
					case MessageType.AddBreakPoint: return AddBreakPoint;
					case MessageType.RemoveBreakPoint: return RemoveBreakPoint;
					case MessageType.UpdateBreakPoint: return UpdateBreakPoint;
					// Any Type value without a case throws instead of returning null, and the
					// exception text includes that value.
					default: throw new ArgumentException("Unsupported message type: " + Type);
				}
			}
		}

		/// <summary>
		/// Tests the message's runtime type against each supported kind in turn; the first match is
		/// assigned to its property, whose setter also sets Type. For example, passing a TickTree
		/// stores it in TickTree and sets Type to MessageType.TickTree, and Message then returns
		/// that same object.
		/// </summary>
		public static MessageContainer Create(ProtocolMessage message)
		{
			MessageContainer result = new MessageContainer();
			// This check comes first so that containers are never nested. A null message matches
			// none of the tests and reaches message.GetType() in the final branch, which throws
			// NullReferenceException.
			if( message is MessageContainer)
			{
				throw new ArgumentException("Message container cannot contain another message container");
			}
			else if ( message is BroadcastAvailable ) result.BroadcastAvailable = (BroadcastAvailable)message;
			else if ( message is InitialStateEnd ) result.InitialStateEnd = (InitialStateEnd)message;
			else if ( message is AddAgent ) result.AddAgent = (AddAgent)message;
			else if ( message is AddTree ) result.AddTree = (AddTree)message;
			else if ( message is AddAgentTrees ) result.AddAgentTrees = (AddAgentTrees)message;
			else if ( message is UpdateTree ) result.UpdateTree = (UpdateTree)message;
			else if ( message is SetTreePlugged ) result.SetTreePlugged = (SetTreePlugged)message;
			else if ( message is TickTree ) result.TickTree = (TickTree)message;
			else if ( message is ResetTree ) result.ResetTree = (ResetTree)message;
			else if ( message is AddOverride ) result.AddOverride = (AddOverride)message;
			else if ( message is RemoveOverride ) result.RemoveOverride = (RemoveOverride)message;
			else if ( message is UpdateOverride ) result.UpdateOverride = (UpdateOverride)message;
			else if ( message is RemoveTree ) result.RemoveTree = (RemoveTree)message;
			else if ( message is RemoveAgent ) result.RemoveAgent = (RemoveAgent)message;
			else if ( message is AddBreakPoint ) result.AddBreakPoint = (AddBreakPoint)message;
			else if ( message is RemoveBreakPoint ) result.RemoveBreakPoint = (RemoveBreakPoint)message;
			else if ( message is UpdateBreakPoint ) result.UpdateBreakPoint = (UpdateBreakPoint)message;
			else throw new ArgumentException("Unsupported message type: " + message.GetType().Name);
			// Only the one matched payload field is non-null, and Type names it.
			return result;
		}
	}
}
