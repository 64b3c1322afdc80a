/*
 * Abstract base for debugger message endpoints: subclasses supply Valid and may override the
 * receive, update, send and dispose hooks, which do nothing here, while CreateMessage decodes
 * incoming bytes.
 */
using System;
using System.IO;
using Behave.NewAssets;

namespace Behave.Debugger
{
    internal abstract class Interface : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether this interface is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public abstract bool Valid
        {
            get;
        }

        protected virtual void OnReceive(ProtocolMessage message)
        {
        }

        public virtual void Update()
        {
        }
        
        public virtual void Send(ProtocolMessage message)
        {
        }

        public virtual void Dispose()
        {
        }
        
        public static ProtocolMessage CreateMessage(byte[] data, int offset, int length)
        {
            using (var reader = new MemoryStream(data, offset, length))
            {
                // The bytes must hold a serialized MessageContainer; anything else fails the cast,
                // and the caller gets the wrapped Message.
                return ((MessageContainer)new Serializer().Deserialize(reader, null, typeof(MessageContainer))).Message;
            }
        }
    }
}
