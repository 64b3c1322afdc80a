/*
 * Extension methods that turn protocol messages into bytes and fill tree messages from a runtime
 * tree.
 */
using System.Net.Sockets;
using Behave.Debugger;
using Behave.Runtime;

namespace Behave.NewAssets
{
    internal static class InterfaceExtensions
    {
        public static byte[] GetBytes(this ProtocolMessage message)
        {
            if (message is MessageContainer)
            {
                using (var packet = new System.IO.MemoryStream())
                {
                    new Behave.Debugger.Serializer().Serialize(packet, message);

                    return packet.ToArray();
                }
            }
            else
            {
                // Any other message is wrapped in a container and serialized through the branch
                // above, so output always has the container form CreateMessage reads.
                return MessageContainer.Create(message).GetBytes();
            }
        }

        public static UpdateTree Initialize(this UpdateTree message, int treeID, Runtime.Tree tree)
        {
            message.ID = treeID;
            message.ActiveComponentID = tree.ActiveComponent;
            message.Plugged = tree.Plugged;

            Runtime.Tree reference = tree.ActiveReferenceTree;
            if (reference != null)
            {
                // Each active reference tree adds a nested update under its own ID, recursing down
                // the chain of active reference trees.
                message.SubtreeUpdate = (new UpdateTree()).Initialize(reference.ID, reference);
            }
            
            return message;
        }

        public static AddTree Initialize(this AddTree message, int id, Runtime.Tree tree)
        {
            message.ID = id;
            // The name comes from ToString, not the Name property.
            message.Name = tree.ToString();
            message.AssetData = tree.AssetData;
            message.LibraryActionNames = tree.LibraryActionNames;

            return message;
        }
    }
}
