using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Timers;
using Behave.NewAssets;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;
using Timer = System.Timers.Timer;

namespace Behave.Debugger
{
    /// <summary>
    /// Debugging API - usage requires target to be compiled in debug.
    /// </summary>
    public class Debugging
    {
        #region Constants

        /// <summary>
        /// The default port to use for connections.
        /// </summary>
        public const int kDefaultPort = 9209;
        
        /// <summary>
        /// The maximum port number to use for connections.
        /// </summary>
        public const int kMaxPort = 9464;
        
        /// <summary>
        /// The time between broadcasts in milliseconds.
        /// </summary>
        public const int kBroadcastDelay = 3000;
        
        /// <summary>
        /// The port to use for service broadcasting.
        /// </summary>
        public const int kBroadcastPort = 8209;
        
        /// <summary>
        /// The backlog of incoming host connections.
        /// </summary>
        public const int kHostConnectionBacklog = 10;
        
        /// <summary>
        /// The group to use for service broadcasts.
        /// </summary>
        public const string kBroadcastGroup = "224.168.100.2";

        /// <summary>
        /// Where service broadcasts go: the BEHAVE_BROADCAST_GROUP setting, or kBroadcastGroup.
        /// </summary>
        public static string BroadcastGroup
        {
            get { return Environment.GetEnvironmentVariable("BEHAVE_BROADCAST_GROUP") ?? kBroadcastGroup; }
        }

        /// <summary>
        /// The editor build target group value of the WebPlayer platform.
        /// </summary>
        private const int kWebPlayerBuildTargetGroup = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Ensures the WebPlayer error is logged only once, not on every Update call.
        /// </summary>
        private static bool s_DidErrorWebPlayer;
        private static MethodInfo s_PlatformGroupGetter;

        private static LocalClient s_LocalClient = null;
        
        private static Socket s_Host;
        
        private static RemoteInterface s_Broadcaster;
        private static Timer s_BroadcastTimer;

        #endregion

        #region Client API

        /// <summary>
        /// The shared local client is created lazily on first use; creation is not synchronised.
        /// </summary>
        public static LocalClient Local {
            get {
                if (s_LocalClient == null)
                {
                    s_LocalClient = new LocalClient();
                }

                return s_LocalClient;
            }
        }
        
        /// <summary>
        /// Registers a tree to be monitored.
        /// </summary>
        /// <param name="tree">The tree to register.</param>
        /// <param name="agent">The agent that uses the tree.</param>
        public static void Register(Tree tree, IAgent agent)
        {
            Local.Register(tree, agent);
        }

        /// <summary>
        /// Unregisters a tree from being monitored.
        /// </summary>
        /// <param name="tree">The tree to unregister.</param>
        public static void Unregister(Tree tree)
        {
            Local.Unregister(tree);
        }

        /// <summary>
        /// Registers a tree as a reference.
        /// </summary>
        /// <param name="tree">The reference tree.</param>
        public static void RegisterReferenceTree(Tree tree)
        {
            Local.RegisterReferenceTree(tree);
        }

        /// <summary>
        /// Updates the monitoring of a tree.
        /// </summary>
        /// <param name="tree">The tree to update monitoring for.</param>
        public static void Update(Tree tree)
        {
            Local.Update(tree);
		}
		
		#endregion

        #region Utilities

        private static MethodInfo PlatformGroupGetter
        {
            get
            {
                if(s_PlatformGroupGetter == null)
                {
                    // The editor type is found by name at runtime because the runtime assembly
                    // cannot reference UnityEditor; in a player no assembly holds it and the
                    // getter stays null.
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        var buildSettingsType = asm.GetType("UnityEditor.EditorUserBuildSettings");
                        
                        if (buildSettingsType != null)
                        {
                            s_PlatformGroupGetter = buildSettingsType.GetProperty("selectedBuildTargetGroup").GetGetMethod();
                            break;
                        }
                    }
                }

                return s_PlatformGroupGetter;
            }
        }

        /// <summary>
        /// This is a lengthy update method that verifies that all default services are in place to receive connections from monitors.
        /// </summary>
        public static void Update()
        {
			// Checks the editor's selected target only when running in the editor, where
			// PlatformGroupGetter can be resolved.
			if (UnityEngine.Application.isWebPlayer ||
				(UnityEngine.Application.isEditor && ((int)PlatformGroupGetter.Invoke(null, null)) == kWebPlayerBuildTargetGroup))
            {
                if (!s_DidErrorWebPlayer)
                {
                    UnityEngine.Debug.LogError("Given the limitations of the Unity WebPlayer sandbox, Behave debugging is unfortunately not available for WebPlayer builds.");
                    s_DidErrorWebPlayer = true;
                }

                return;
            }

            VerifyService();
        }

        /// <summary>
        /// Gets active overrides.
        /// </summary>
        /// <returns>The override value.</returns>
        /// <param name="tree">The tree to get the override for.</param>
        /// <param name="name">The name of the override to find.</param>
        public static bool HasOverride(Tree tree, string name)
        {
            return Local.HasOverride(tree, name);
        }

        /// <summary>
        /// Gets an override for a tree.
        /// </summary>
        /// <returns>The override value.</returns>
        /// <param name="tree">The tree to get the override for.</param>
        /// <param name="name">The name of the override to find.</param>
        public static BehaveResult GetOverride(Tree tree, string name)
        {
            return Local.GetOverride(tree, name);
        }

        /// <summary>
        /// Asserts whether or not a tree should break on a given component.
        /// </summary>
        /// <returns><c>true</c>, if break was shoulded, <c>false</c> otherwise.</returns>
        /// <param name="tree">The tree to interrogate.</param>
        /// <param name="componentID">The ID of the component in question.</param>
        public static bool ShouldBreak(Tree tree, int componentID)
        {
            return Local.ShouldBreak(tree, componentID);
        }

        /// <summary>
        /// Retrieves the IP address of the local machine.
        /// </summary>
        /// <returns>The local IP.</returns>
        private static IPAddress GetLocalIP()
        {
            // Returns the first IPv4 address of this host, or null if it has none.
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(entry => entry.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
        }

        /// <summary>
        /// Makes sure that a socket is ready to receive monitor connections.
        /// </summary>
        public static bool VerifyService()
        {
            // The host is rebuilt whenever it is missing or unbound, so calling this every frame
            // is cheap once it is set up.
            if (s_Host == null || s_Host.IsBound == false)
            {
                Exception lastPortException = null;
                // Tries ports 9209 up to 9463; kMaxPort itself is never tried.
                for(int port = kDefaultPort; port < kMaxPort; port++)
                {
                    try
                    {
                        // A fresh socket for every port, since a socket whose Bind failed is
                        // closed and discarded.
                        s_Host = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        // Announced on this machine only, the service listens on this machine only.
                        s_Host.Bind(new IPEndPoint(IPAddress.IsLoopback(IPAddress.Parse(BroadcastGroup)) ? IPAddress.Loopback : GetLocalIP(), port));
                        s_Host.Listen(kHostConnectionBacklog);

                        break;
                    }
                    catch (Exception e)
                    {
                        lastPortException = e;

                        if (s_Host != null)
                        {
                            s_Host.Close();
                            s_Host = null;
                        }
                    }
                }

                // Null here means every port in the range failed.
                if (s_Host == null)
                {
                    Resources.LogError("Failed to setup host socket. Last exception: " + lastPortException);

                    return false;
                }

                try
                {
                    // Accepting runs on a thread-pool callback, which re-arms itself after each
                    // connection.
                    s_Host.BeginAccept(OnMonitorConnectThreaded, s_Host);
                }
                catch (Exception e)
                {
                    Resources.LogError("Exception when beginning accept of monitor connections: " + e);
                }
            }

            // The broadcaster is set up once; its socket options must be in place before Connect,
            // and Connect only fixes the default destination of the UDP sends.
            if (s_BroadcastTimer == null)
            {
                var broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    var group = IPAddress.Parse(BroadcastGroup);
                    // Only a multicast group takes a membership; this machine's address needs none.
                    if (!IPAddress.IsLoopback(group))
                    {
                        broadcastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(group));
                    }
                    // TTL 1 keeps the announcements inside the local subnet.
                    broadcastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
                    broadcastSocket.Connect(new IPEndPoint(group, kBroadcastPort));
                }
                catch(Exception e)
                {
                    Resources.LogError(string.Format("Exception when attempting to set up service broadcast ({0}:{1}): {2}", BroadcastGroup, kBroadcastPort, e));
                    broadcastSocket.Close();
                    
                    // On failure the timer stays null, so the next Update tries the broadcast
                    // setup again.
                    return false;
                }

                s_Broadcaster = new RemoteInterface(broadcastSocket, null);

                s_BroadcastTimer = new Timer(kBroadcastDelay);
                // Runs on a timer thread every 3 seconds and reads s_Host at that moment to
                // announce the current listening endpoint.
                s_BroadcastTimer.Elapsed += (s, e) => s_Broadcaster.Send(new BroadcastAvailable((IPEndPoint)s_Host.LocalEndPoint));
                s_BroadcastTimer.Enabled = true;
            }

            Local.Update();

            return true;
        }

        /// <summary>
        /// Threaded callback for accepting monitor connections on the host.
        /// </summary>
        /// <param name="result">The asynchronous call result.</param>
        private static void OnMonitorConnectThreaded(IAsyncResult result)
        {
            try
            {
                // EndAccept must be called for every BeginAccept; it throws once the host is
                // closed, which is logged here.
                Socket source = s_Host.EndAccept(result);

                Local.AddMonitor(source);
            }
            catch (Exception e)
            {
                Resources.LogError("Exception when accepting incoming connection: " + e);
            }

            // Another accept is started even when the previous one failed, so a single bad
            // connection does not stop new monitors from connecting.
            try
            {
                s_Host.BeginAccept(OnMonitorConnectThreaded, s_Host);
            }
            catch (Exception e)
            {
                Resources.LogError("Exception when starting new accept process: " + e);
            }
        }

        public static void StopService()
        {
            if (s_BroadcastTimer != null)
            {
                // Disabling stops further Elapsed events; one already in flight may still send.
                s_BroadcastTimer.Enabled = false;

                s_BroadcastTimer = null;
            }

            if(s_Broadcaster != null)
            {
                s_Broadcaster.Dispose();
            }

            // A closed socket may still report itself bound, so the host is dropped and the next
            // VerifyService builds a new one.
            if(s_Host != null && s_Host.IsBound)
            {
                s_Host.Close();
                s_Host = null;
            }
        }
        
        #endregion
    }
}
