/*
 * Serves the debugger's state to connected monitors: each queued socket becomes a RemoteInterface
 * that first gets every live agent and tree, then later tree updates and register and unregister
 * notices. Update drains the socket queue under its lock, broadcasts updated trees and unregisters
 * trees whose references have died. It then pumps each monitor's received messages into OnMessage
 * and drops monitors that are no longer valid. Agents and trees are held through WeakReference, so
 * these references don't keep them alive. OnMessage turns monitor commands into changes on trees,
 * overrides and breakpoints.
 */
using System;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Behave;
using Behave.NewAssets;

namespace Behave.Debugger
{
    public class LocalClient : Client
    {
        #region Private Fields 

        /// <summary>
        /// Monitors that have already been sent their initial state; each gets every later notice.
        /// </summary>
        private List<Interface> m_Monitors = new List<Interface>();
        /// <summary>
        /// Filled by AddMonitor and drained by Update, each under a lock on this queue.
        /// </summary>
        private Queue<Socket> m_NewMonitors = new Queue<Socket>();

        #endregion 

        #region Public Methods 

        /// <summary>
        /// Only queues the socket: the monitor is created, and its initial state sent, on the next
        /// Update call.
        /// </summary>
        public void AddMonitor(Socket socket)
        {
            lock (m_NewMonitors)
            {
                m_NewMonitors.Enqueue(socket);
            }
        }

        #endregion 

        #region Public Properties 

        /// <summary>
        /// Counts handled monitors only, not sockets still waiting in the queue.
        /// </summary>
        public int ConnectionCount { get { return m_Monitors.Count; } }

        /// <summary>
        /// Both properties are always true for the local client.
        /// </summary>
        public override bool Valid
        {
            get { return true; }
        }

        public override bool InitialStateReceived
        {
            get { return true; }
        }

        #endregion 

        #region Private Methods 

        /// <summary>
        /// Returns true when a monitor joined or some tree was updated since the last call;
        /// removing dead trees and monitor traffic do not set it.
        /// </summary>
        public override bool Update()
        {
            bool changed = m_NewMonitors.Count > 0;

            lock (m_NewMonitors)
            {
                while (m_NewMonitors.Count > 0)
                {
                    // The new monitor's received messages go to OnMessage once its own Update runs
                    // further down in this method.
                    Interface monitor = new RemoteInterface(m_NewMonitors.Dequeue(), OnMessage);
                    m_Monitors.Add(monitor);
                    SendInitialState(monitor);
                }
            }

            changed |= m_UpdatedTrees.Count > 0;
            
            // Ids whose tree no longer resolves are skipped. Each remaining update goes to every
            // monitor, including those just added above.
            foreach (int treeID in m_UpdatedTrees.Where(id => GetTree(id) != null))
            {
                foreach (Interface monitor in m_Monitors)
                {
                    monitor.Send(new UpdateTree().Initialize(treeID, GetTree(treeID)));
                }
            }

            // Cleared after sending, so each pending update goes out once.
            m_UpdatedTrees.Clear();
            
            // Dead ids are gathered before any is unregistered; each unregister also sends
            // RemoveTree to every monitor.
            var remList = new List<int>();

            foreach (KeyValuePair<int, object> current in m_TreeReferences)
            {
                var weak = (WeakReference)current.Value;
                if (!weak.IsAlive)
                {
                    remList.Add(current.Key);
                }
            }

            foreach (int current in remList)
            {
                UnregisterTree(current);
            }

            // Handles the messages that arrived on each monitor's socket. OnMessage runs here, on
            // the thread calling this method, in arrival order.
            foreach (Interface monitor in m_Monitors)
            {
                monitor.Update();
            }

            // A monitor whose connection closed or timed out is dropped and its socket released.
            foreach (Interface monitor in m_Monitors.Where(current => !current.Valid).ToList())
            {
                // ToList above copied the invalid monitors, so removing from m_Monitors inside
                // this loop does not disturb the enumeration.
                monitor.Dispose();
                m_Monitors.Remove(monitor);
            }

            return changed;
        }

        /// <summary>
        /// After the base records the pair, every current monitor gets the agent, the tree's
        /// structure and state, and the agent's tree list. This is the same order SendInitialState
        /// uses.
        /// </summary>
        protected override void Register(int treeID, int agentID)
        {
            base.Register(treeID, agentID);

            // Relies on base.Register having stored both references under these ids.
            var tree = (Tree)(((WeakReference)m_TreeReferences[treeID]).Target);
            var agent = ((WeakReference)m_AgentReferences[agentID]).Target;
            var treeIDs = GetAgentTreeIDs(agentID);

            foreach (var current in m_Monitors)
            {
                current.Send(new AddAgent
                {
                    ID = agentID,
                    Name = agent.ToString()
                });

                current.Send(new AddTree().Initialize(treeID, tree));
                current.Send(new UpdateTree().Initialize(treeID, tree));
                current.Send(new AddAgentTrees { ID = agentID, TreeIDs = treeIDs });
            }
        }

        /// <summary>
        /// Monitors are told only after the base call has run.
        /// </summary>
        protected override void UnregisterTree(int treeID)
        {
            base.UnregisterTree(treeID);

            foreach (var current in m_Monitors)
            {
                current.Send(new RemoveTree { ID = treeID });
            }
        }

        protected override void UnregisterAgent(int agentID)
        {
            base.UnregisterAgent(agentID);

            foreach (var current in m_Monitors)
            {
                current.Send(new RemoveAgent { ID = agentID });
            }
        }

        /// <summary>
        /// Called from a monitor's Update, on the thread running LocalClient.Update. At most one
        /// cast succeeds; any other message type throws ArgumentException, which leaves both Update
        /// calls uncaught.
        /// </summary>
        private void OnMessage(ProtocolMessage message, Interface sender)
        {
            var treePluggedMessage = message as SetTreePlugged;
            var treeTickMessage = message as TickTree;
            var treeResetMessage = message as ResetTree;
            var overrideAddMessage = message as AddOverride;
            var overrideRemoveMessage = message as RemoveOverride;
            var overrideUpdateMessage = message as UpdateOverride;
            var breakAddMessage = message as AddBreakPoint;
            var breakRemoveMessage = message as RemoveBreakPoint;
            var breakUpdateMessage = message as UpdateBreakPoint;
            
            if (treePluggedMessage != null)
            {
                // Tree commands are ignored for unknown ids and for trees already collected. After
                // each change, Update(tree) is called with the changed tree.
                if (m_TreeReferences.ContainsKey(treePluggedMessage.ID))
                {
                    var weak = (WeakReference)m_TreeReferences[treePluggedMessage.ID];
                    
                    if (weak.IsAlive)
                    {
                        var tree = (Tree)weak.Target;
                        tree.Plugged = treePluggedMessage.Plugged;
                        Update(tree);
                    }
                }
            }
            else if (treeTickMessage != null)
            {
                if (m_TreeReferences.ContainsKey(treeTickMessage.ID))
                {
                    var weak = (WeakReference)m_TreeReferences[treeTickMessage.ID];
                    
                    if (weak.IsAlive)
                    {
                        var tree = (Tree)weak.Target;
                        tree.ForceTick();
                        Update(tree);
                    }
                }
            }
            else if (treeResetMessage != null)
            {
                if (m_TreeReferences.ContainsKey(treeResetMessage.ID))
                {
                    var weak = (WeakReference)m_TreeReferences[treeResetMessage.ID];
                    
                    if (weak.IsAlive)
                    {
                        var tree = (Tree)weak.Target;
                        tree.Reset();
                        Update(tree);
                    }
                }
            }
            else if (overrideAddMessage != null)
            {
                // The wire value is cast straight to BehaveResult; removal and update below find
                // overrides by Name alone.
                AddOverride(overrideAddMessage.TreeID, new Override(overrideAddMessage.Name) { Value = (BehaveResult)overrideAddMessage.Value, Enabled = overrideAddMessage.Enabled });
            }
            else if (overrideRemoveMessage != null)
            {
                // FirstOrDefault yields null when no override has that name, and that result is
                // passed to RemoveOverride as it is.
                Override removeOverride = GetOverrides(overrideRemoveMessage.TreeID).Where(current => current.Name == overrideRemoveMessage.Name).FirstOrDefault();
                RemoveOverride(overrideRemoveMessage.TreeID, removeOverride);
            }
            else if (overrideUpdateMessage != null)
            {
                // Changes the existing override in place rather than replacing it.
                Override theOverride = GetOverrides(overrideUpdateMessage.TreeID).Where(current => current.Name == overrideUpdateMessage.Name).FirstOrDefault();
                theOverride.Enabled = overrideUpdateMessage.Enabled;
                theOverride.Value = (BehaveResult)overrideUpdateMessage.Value;
            }
            else if (breakAddMessage != null)
            {
                AddBreakPoint(breakAddMessage.TreeID, new BreakPoint(breakAddMessage.ComponentID, true));
            }
            else if (breakRemoveMessage != null)
            {
                RemoveBreakPoint(breakRemoveMessage.TreeID, GetBreakPoint(breakRemoveMessage.TreeID, breakRemoveMessage.ComponentID));
            }
            else if (breakUpdateMessage != null)
            {
                BreakPoint breakPoint = GetBreakPoint(breakUpdateMessage.TreeID, breakUpdateMessage.ComponentID);
                breakPoint.Enabled = breakUpdateMessage.Enabled;
            }
            else
            {
                throw new ArgumentException("Unhandled message type: " + message.GetType().Name);
            }
        }

        /// <summary>
        /// Sends live agents first, then each live tree as AddTree followed by UpdateTree, then
        /// each agent's tree list, and ends with InitialStateEnd. Dead references are skipped in
        /// the first two passes. Tree lists come from AgentIDs and skip only agents with a null or
        /// empty list.
        /// </summary>
        private void SendInitialState(Interface target)
        {
            foreach (KeyValuePair<int, object> current in m_AgentReferences)
            {
                if (!((WeakReference)current.Value).IsAlive)
                {
                    continue;
                }

                target.Send(new AddAgent
                {
                    ID = current.Key,
                    Name = ((WeakReference)current.Value).Target.ToString()
                });
            }

            foreach (KeyValuePair<int, object> current in m_TreeReferences)
            {
                if (!((WeakReference)current.Value).IsAlive)
                {
                    continue;
                }

                var tree = (Tree)((WeakReference)current.Value).Target;

                target.Send(new AddTree().Initialize(current.Key, tree));
                target.Send(new UpdateTree().Initialize(current.Key, tree));
            }

            foreach (int current in AgentIDs)
            {
                int[] treeIDs = GetAgentTreeIDs(current);
                if (treeIDs == null || treeIDs.Length == 0)
                {
                    continue;
                }

                target.Send(new AddAgentTrees { ID = current, TreeIDs = treeIDs });
            }

            target.Send(new InitialStateEnd());
        }

        #endregion 

        #region Public Static Methods 

        /// <summary>
        /// Always big-endian, whatever the host order: 256 becomes 00 00 01 00, the same length
        /// prefix RemoteInterface writes.
        /// </summary>
        public static byte[] Int32ToNetwork(int data)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data));
        }

        /// <summary>
        /// Characters outside ASCII are replaced by '?'.
        /// </summary>
        public static byte[] StringToNetwork(string data)
        {
            return Encoding.ASCII.GetBytes(data);
        }

        /// <summary>
        /// A length of zero or less writes the whole array; a positive length writes that many
        /// bytes from the start.
        /// </summary>
        public static void WriteStream(MemoryStream stream, byte[] data, int length = 0)
        {
            stream.Write(data, 0, length > 0 ? length : data.Length);
        }

        #endregion 

        /// <summary>
        /// Linear search over the stored weak references, comparing targets by identity. Returns
        /// the matching reference, or null for a null or unregistered agent.
        /// </summary>
        protected override object GetReference(IAgent agent)
        {
            if (agent == null)
            {
                return null;
            }

            foreach (WeakReference current in m_AgentReferences.Values)
            {
                if (current.Target == agent)
                {
                    return current;
                }
            }

            return null;
        }

        protected override object NewReference(IAgent agent)
        {
            return new WeakReference(agent);
        }

        /// <summary>
        /// Null once the agent has been garbage collected.
        /// </summary>
        protected override IAgent ReferenceToAgent(object reference)
        {
            return (IAgent)((WeakReference)reference).Target;
        }

        /// <summary>
        /// Same identity search as the agent overload, over the tree references.
        /// </summary>
        protected override object GetReference(Tree tree)
        {
            if (tree == null)
            {
                return null;
            }

            foreach (WeakReference current in m_TreeReferences.Values)
            {
                if (current.Target == tree)
                {
                    return current;
                }
            }

            return null;
        }

        protected override object NewReference(Tree tree)
        {
            return new WeakReference(tree);
        }

        /// <summary>
        /// Null once the tree has been garbage collected.
        /// </summary>
        protected override Tree ReferenceToTree(object reference)
        {
            return (Tree)((WeakReference)reference).Target;
        }

        public override string ToString()
        {
            return "Local";
        }
    }
}
