/*
 * Wraps one socket for the debugger protocol: each message is a four-byte big-endian length
 * followed by that many bytes. Receiving runs on asynchronous callbacks that rebuild frames across
 * reads, create messages and queue them under a lock. Update, on the caller's thread, drains that
 * queue into onReceive. A zero-length frame only refreshes LastPing. A stream connection with no
 * complete frame for 30 seconds becomes invalid, after which Send and Ping do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Behave.NewAssets;

namespace Behave.Debugger
{
    internal class RemoteInterface : Interface
    {
        /// <summary>
        /// Seconds without a complete frame before a stream connection counts as invalid.
        /// </summary>
        public const float kRemoteInterfaceTimeout = 30f;

        private const int kBufferSize = 1024;

        public ProtocolMessageHandler onReceive;

        private Queue<ProtocolMessage> m_IncomingQueue = new Queue<ProtocolMessage>();
        private string m_Name;
        private Socket m_Socket;
        private byte[] m_Buffer = new byte[kBufferSize];
        /// <summary>
        /// -1 while the four length bytes are still being read; otherwise the body length being
        /// collected.
        /// </summary>
        private int m_MessageTarget = -1;
        private MemoryStream m_MessageStream;
        private MemoryStream m_MessageTargetStream;
        private DateTime m_LastPing;

        /// <summary>
        /// Receiving starts at once, so messages may queue before onReceive is assigned. A failed
        /// reverse lookup gives a placeholder name.
        /// </summary>
        public RemoteInterface(Socket socket, ProtocolMessageHandler receiveHandler = null)
        {
            m_Socket = socket;
            onReceive = receiveHandler;

            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(((IPEndPoint)m_Socket.RemoteEndPoint).Address);
                m_Name = string.Format("{0}:{1}", hostEntry.Aliases.Length > 0 ? hostEntry.Aliases[0] : hostEntry.HostName, ((IPEndPoint)m_Socket.RemoteEndPoint).Port);
            }
            catch (SocketException)
            {
                m_Name = "Unconnected interface";
            }

            m_MessageStream = new MemoryStream();
            // Capacity 4 holds one length prefix; the same buffer is reused for every prefix.
            m_MessageTargetStream = new MemoryStream(4);

            LastPing = DateTime.Now;

            BeginReceive();
        }

        public DateTime LastPing
        {
            get
            {
                // The socket object serves as the lock, shared with the receive callback that
                // writes this value.
                lock (m_Socket)
                {
                    return m_LastPing;
                }
            }
            private set
            {
                lock (m_Socket)
                {
                    m_LastPing = value;
                }
            }
        }

        /// <summary>
        /// A connection is dropped once silent for the timeout. A datagram socket only sends the
        /// service broadcasts: it hears no pings, and a broadcast nobody received does not end it.
        /// </summary>
        public override bool Valid
        {
            get { return m_Socket.SocketType == SocketType.Dgram || (m_Socket.Connected && (DateTime.Now - LastPing).TotalSeconds < kRemoteInterfaceTimeout); }
        }

        private void BeginReceive()
        {
            m_Socket.BeginReceive(m_Buffer, 0, kBufferSize, SocketFlags.None, new AsyncCallback(OnThreadedReceive), m_Socket);
        }

        private void OnThreadedReceive(IAsyncResult result)
        {
            if (!result.IsCompleted)
            {
                return;
            }

            int read;
            try
            {
                read = m_Socket.EndReceive(result);
            }
            catch (Exception)
            {
                // A closed socket, or a datagram refused by the far end: receiving ends here.
                return;
            }

            if (read == 0)
            {
                // The peer closed the connection; receiving again would return at once, forever.
                m_Socket.Close();
                return;
            }

            // Alternates between filling the prefix and filling the body; a frame may span reads,
            // and one read may hold several frames. For example, a read of 00 00 00 02 41 42
            // completes the prefix, sets the target to 2, then completes a 2-byte body.
            int i = 0;
            int length = 0;

            while (i < read)
            {
                if (m_MessageTarget < 0)
                {
                    // Takes only the bytes still missing from the prefix, so a prefix split across
                    // two reads is joined.
                    length = Math.Min(read - i, 4 - (int)m_MessageTargetStream.Position);
                    m_MessageTargetStream.Write(m_Buffer, i, length);

                    if (m_MessageTargetStream.Position == 4)
                    {
                        m_MessageTarget = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(m_MessageTargetStream.GetBuffer(), 0));
                        m_MessageTargetStream.Position = 0;

                        // A negative length cannot be a frame size, so the socket is closed and no
                        // further receive starts.
                        if (m_MessageTarget < 0)
                        {
                            m_Socket.Close();
                            return;
                        }
                    }
                }
                else
                {
                    length = Math.Min(read - i, m_MessageTarget - (int)m_MessageStream.Position);
                    m_MessageStream.Write(m_Buffer, i, length);

                    if (m_MessageStream.Position == m_MessageTarget)
                    {
                        // A zero target is a ping: nothing is queued, length is 0 so i does not
                        // move, but resetting the target below lets the loop go on.
                        if (m_MessageTarget > 0)
                        {
                            // The message is built on the callback thread from the stream's
                            // buffer, before the stream is emptied for the next frame.
                            PushIncoming(m_MessageStream.GetBuffer(), 0, m_MessageTarget);
                            m_MessageStream.Position = 0;
                            m_MessageStream.SetLength(0);
                        }

                        m_MessageTarget = -1;
                        LastPing = DateTime.Now;
                    }
                }

                i += length;
            }

            // Only one receive is pending at a time, so callbacks never overlap and the frame
            // state needs no lock.
            BeginReceive();
        }

        private void PushIncoming(ProtocolMessage message)
        {
            lock (m_IncomingQueue)
            {
                m_IncomingQueue.Enqueue(message);
            }
        }

        private void PushIncoming(byte[] data, int offset, int length)
        {
            PushIncoming(CreateMessage(data, offset, length));
        }

        /// <summary>
        /// Returns null when the queue is empty, which ends Update's loop.
        /// </summary>
        private ProtocolMessage PullIncoming()
        {
            lock (m_IncomingQueue)
            {
                return m_IncomingQueue.Count > 0 ? m_IncomingQueue.Dequeue() : null;
            }
        }

        /// <summary>
        /// Handles messages in arrival order until the queue is empty, including any that arrive
        /// while the loop runs.
        /// </summary>
        public override void Update()
        {
            for (ProtocolMessage message = PullIncoming(); message != null; message = PullIncoming())
            {
                OnReceive(message);
            }
        }

        protected override void OnReceive(ProtocolMessage message)
        {
            if (onReceive != null)
            {
                onReceive(message, this);
            }
        }

        /// <summary>
        /// Sends the big-endian length, then the body. A failed stream send closes the socket,
        /// which makes Valid false from then on.
        /// </summary>
        public override void Send(ProtocolMessage message)
        {
            if (!Valid)
            {
                return;
            }

            byte[] data = message.GetBytes();
            try
            {
                m_Socket.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)));
                m_Socket.Send(data, 0, data.Length, SocketFlags.None);
            }
            catch (SocketException)
            {
                // A monitor that went away ends its connection; a broadcast nobody took is lost.
                if (m_Socket.SocketType == SocketType.Stream)
                {
                    m_Socket.Close();
                }
            }
        }

        /// <summary>
        /// A zero length prefix with no body: the frame the receiving side treats as a ping.
        /// </summary>
        public void Ping()
        {
            if (!Valid)
            {
                return;
            }

            m_Socket.Send(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(0)));
        }

        /// <summary>
        /// Closing also ends the pending receive: its EndReceive throws, and the callback returns
        /// without starting another.
        /// </summary>
        public override void Dispose()
        {
            m_Socket.Close();
        }

        public override string ToString()
        {
            return m_Name + (Valid ? string.Empty : " (invalid)");
        }
    }
}
