using System.Collections.Generic;
using System.Linq;
using Behave.Runtime;

namespace Behave.Debugger
{
    /// <summary>
    /// Keeps numbered references to agents and trees plus two-way maps between them, so either side
    /// can be dropped once the other has no links left.
    /// </summary>
    public abstract class Client
    {
        #region References

        protected Dictionary<int, object> m_AgentReferences = new Dictionary<int, object>();
        protected Dictionary<int, object> m_TreeReferences = new Dictionary<int, object>();

        protected abstract object GetReference(IAgent agent);
        protected abstract object NewReference(IAgent agent);
        protected abstract IAgent ReferenceToAgent(object reference);
        
        protected abstract object GetReference(Tree tree);
        protected abstract object NewReference(Tree tree);
        protected abstract Tree ReferenceToTree(object reference);
        
        protected Dictionary<int, HashSet<int>> m_AgentTreePairs = new Dictionary<int, HashSet<int>>();
        protected Dictionary<int, HashSet<int>> m_TreeAgentPairs = new Dictionary<int, HashSet<int>>();

        #endregion

        #region State

        /// <summary>
        /// Updates the client.
        /// </summary>
        /// <returns>Whether or not the update succeeded.</returns>
        public abstract bool Update();

        /// <summary>
        /// Gets a value indicating whether this client is valid.
        /// </summary>
        /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
        public abstract bool Valid
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the initial state has been received.
        /// </summary>
        /// <value><c>true</c> if the initial state was received; otherwise, <c>false</c>.</value>
        public abstract bool InitialStateReceived
        {
            get;
        }

        #endregion
        
        #region Utilities

        private int GetAgentIDFromReference(object agentReference)
        {
            // A linear search by reference identity; returns 0 when no entry matches, and 0 is
            // never issued as an agent ID.
            return
                m_AgentReferences
                .Where(pair => pair.Value == agentReference)
                .Select(pair => pair.Key)
                .FirstOrDefault();
        }
        
        private int GetTreeIDFromReference(object treeReference)
        {
            // Unlike the agent lookup, this reads the ID stored on the tree itself, which AddTree
            // or RegisterReferenceTree assigned.
            return ReferenceToTree(treeReference).ID;
        }
        
        private int AddAgent(IAgent agent)
        {
            object agentReference = GetReference(agent);
            
            if (agentReference == null)
            {
                // IDs start at 1 and only grow, so 0 can serve as "none" and removed IDs are never
                // reused.
                m_AgentReferences[++m_LastAgentID] = NewReference(agent);
                return m_LastAgentID;
            }
            else
            {
                return GetAgentIDFromReference(agentReference);
            }
        }
        private int m_LastAgentID;
        
        private int AddTree(Tree tree)
        {
            object treeReference = GetReference(tree);
            
            if (treeReference == null)
            {
                m_TreeReferences[++m_LastTreeID] = NewReference(tree);
                // The ID is also written onto the tree, so ShouldBreak and GetTreeIDFromReference
                // can find it without a dictionary lookup.
                tree.ID = m_LastTreeID;
                return m_LastTreeID;
            }
            else
            {
                return GetTreeIDFromReference(treeReference);
            }
        }
        private int m_LastTreeID;

        #endregion

        #region Public API

        /// <summary>
        /// Gets the agents being monitored.
        /// </summary>
        /// <value>The agents.</value>
        public int[] AgentIDs
        {
            get
            {
                return m_AgentReferences.Keys.ToArray();
            }
        }

        /// <summary>
        /// Gets the trees being monitored.
        /// </summary>
        /// <value>The trees.</value>
        public int[] TreeIDs
        {
            get
            {
                return m_TreeReferences.Keys.ToArray();
            }
        }

        /// <summary>
        /// Gets the tree IDs linked to an agent.
        /// </summary>
        /// <returns>The tree IDs.</returns>
        /// <param name="agentID">Agent ID.</param>
        public int[] GetAgentTreeIDs(int agentID)
        {
            // Returns null, not an empty array, for an unknown agent.
            return m_AgentTreePairs.ContainsKey(agentID) ? m_AgentTreePairs[agentID].ToArray() : null;
        }

        /// <summary>
        /// Gets the agent IDs linked to a tree.
        /// </summary>
        /// <returns>The agent IDs.</returns>
        /// <param name="treeID">Tree ID.</param>
        public int[] GetTreeAgentIDs(int treeID)
        {
            // Returns null, not an empty array, for an unknown tree.
            return m_TreeAgentPairs.ContainsKey(treeID) ? m_TreeAgentPairs[treeID].ToArray() : null;
        }

		/// <summary>
		/// Gets the agent with the given ID.
		/// </summary>
		/// <returns>The agent.</returns>
		/// <param name="agentID">ID of the agent to find.</param>
		public IAgent GetAgent(int agentID)
		{
            if (m_AgentReferences.ContainsKey(agentID))
            {
                return ReferenceToAgent(m_AgentReferences[agentID]);
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		/// Gets the tree with the given ID.
		/// </summary>
		/// <returns>The tree.</returns>
		/// <param name="treeID">ID of the tree to find.</param>
		public Tree GetTree(int treeID)
		{
			return m_TreeReferences.ContainsKey(treeID) ? ReferenceToTree(m_TreeReferences[treeID]) : null;
		}

        /// <summary>
        /// Gets the selected tree ID.
        /// </summary>
        /// <value>The selected tree.</value>
        public int SelectedTree
        {
            get
            {
                return m_SelectedTree;
			}

			set
			{
				m_SelectedTree = value;
			}
        }
        private int m_SelectedTree = 0;
        
        /// <summary>
        /// Registers a tree to be monitored.
        /// </summary>
        /// <param name="tree">The tree to register.</param>
        /// <param name="agent">The agent that uses the tree.</param>
        public virtual void Register(Tree tree, IAgent agent)
        {
            Register(AddTree(tree), AddAgent(agent));
        }

        /// <summary>
        /// Registers a tree to be monitored.
        /// </summary>
        /// <param name="treeID">The ID of the tree to register.</param>
        /// <param name="agentID">The ID of the agent that uses the tree.</param>
        protected virtual void Register(int treeID, int agentID)
        {
            // The pair is written into both maps so that unregistering either side can find its
            // orphans.
            if (m_AgentTreePairs.ContainsKey(agentID) == false)
            {
                m_AgentTreePairs[agentID] = new HashSet<int>();
            }
            m_AgentTreePairs[agentID].Add(treeID);

            if (m_TreeAgentPairs.ContainsKey(treeID) == false)
            {
                m_TreeAgentPairs[treeID] = new HashSet<int>();
            }
            m_TreeAgentPairs[treeID].Add(agentID);
        }

        /// <summary>
        /// Unregisters a tree from being monitored.
        /// </summary>
        /// <param name="tree">The tree to unregister.</param>
        public virtual void Unregister(Tree tree)
        {
            // An unregistered tree is ignored rather than treated as an error.
            object treeReference = GetReference(tree);
            
            if (treeReference == null)
            {
                return;
            }

            UnregisterTree(GetTreeIDFromReference(treeReference));
        }

        /// <summary>
        /// Unregisters a tree from being monitored.
        /// </summary>
        /// <param name="treeID">The ID of the tree to unregister.</param>
        protected virtual void UnregisterTree(int treeID)
        {
            if (m_SelectedTree == treeID)
            {
                // 0 means no selection, since tree IDs start at 1.
                m_SelectedTree = 0;
            }
            
            List<int> orphanedAgents = new List<int>();

            // Agents left with no trees are collected first and unregistered after the loop,
            // because changing the dictionary while enumerating it throws.
            foreach (var pair in m_AgentTreePairs)
            {
                pair.Value.Remove(treeID);

                if (pair.Value.Count < 1)
                {
                    orphanedAgents.Add(pair.Key);
                }
            }
            m_TreeAgentPairs.Remove(treeID);
            m_TreeReferences.Remove(treeID);

            m_UpdatedTrees.Remove(treeID);

            foreach(var agentID in orphanedAgents)
            {
                // The tree is already removed from the maps, so the mutual recursion through
                // UnregisterAgent cannot reach it again.
                UnregisterAgent(agentID);
            }
        }

        /// <summary>
        /// Unregisters an agent from being monitored.
        /// </summary>
        /// <param name="agentID">The ID of the agent to unregister.</param>
        protected virtual void UnregisterAgent(int agentID)
        {
            List<int> orphanedTrees = new List<int>();

            // Orphaned trees are collected first and unregistered after the loop for the same
            // reason as in UnregisterTree.
            foreach (var pair in m_TreeAgentPairs)
            {
                pair.Value.Remove(agentID);

                if (pair.Value.Count < 1)
                {
                    orphanedTrees.Add(pair.Key);
                }
            }
            m_AgentTreePairs.Remove(agentID);
            m_AgentReferences.Remove(agentID);

            foreach (var treeID in orphanedTrees)
            {
                UnregisterTree(treeID);
            }
        }

        /// <summary>
        /// Registers a tree as a reference.
        /// </summary>
        /// <param name="tree">The reference tree.</param>
        public void RegisterReferenceTree(Tree tree)
        {
            // Reference trees get an ID from the same counter as registered trees, so the IDs
            // never clash, but no reference is stored for them.
            if (tree.ID == 0)
            {
                tree.ID = ++m_LastTreeID;
            } 
        }

        /// <summary>
        /// Updates the monitoring of a tree.
        /// </summary>
        /// <param name="tree">The tree to update monitoring for.</param>
        public virtual void Update(Tree tree)
        {
            object treeReference = GetReference(tree);
            
            if (treeReference == null)
            {
                Resources.LogError("Tree of type " + tree.ToString() + " tried to update without having registered.");
                return;
            }

            // Records the ID only; an ID is added at most once, however often the tree is updated.
            m_UpdatedTrees.Add(GetTreeIDFromReference(treeReference));
        }
        protected HashSet<int> m_UpdatedTrees = new HashSet<int>();
        
        /// <summary>
        /// Checks to see if tree has a debug override.
        /// </summary>
        /// <param name="tree">The tree to check.</param>
        /// <param name="name">The name of the override to check.</param>
        public bool HasOverride(Tree tree, string name)
        {
            // A tree that is not registered has no overrides.
            object treeReference = GetReference(tree);

            if (treeReference == null) return false;

            int treeID = GetTreeIDFromReference(treeReference);

            if (!m_Overrides.ContainsKey(treeID)) return false;

            foreach (var o in m_Overrides[treeID])
            {
                if (o.Enabled && o.Name == name)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Gets the debug override if any.
        /// </summary>
        /// <returns>The override value.</returns>
        /// <param name="tree">The tree the override is specified on.</param>
        /// <param name="name">The name of the override.</param>
        public BehaveResult GetOverride(Tree tree, string name)
        {
            int treeID = GetTreeIDFromReference(GetReference(tree));

            // A tree with no overrides throws rather than returning a default, so HasOverride
            // should be checked first.
            if (!m_Overrides.ContainsKey(treeID)) throw new System.ArgumentException("Unknown override: " + name);

            foreach (var o in m_Overrides[GetTreeIDFromReference(GetReference(tree))])
            {
                if (o.Enabled && o.Name == name)
                {
                    // When several enabled overrides share a name, whichever the set enumerates
                    // first wins.
                    return o.Value;
                }
            }

            throw new System.ArgumentException("Unknown override: " + name);
        }
        
        /// <summary>
        /// Gets all the overrides for a tree. Note that this array
        /// can and will include disabled overrides aswell.
        /// </summary>
        /// <returns>The overrides.</returns>
        /// <param name="treeID">The ID of the tree to retrieve overrides for.</param>
        public Override[] GetOverrides(int treeID)
        {
            // Returns an empty array rather than null, unlike GetAgentTreeIDs.
            if (!m_Overrides.ContainsKey(treeID)) return new Override[0];
            
            return m_Overrides[treeID].ToArray();
        }
        private Dictionary<int, HashSet<Override>> m_Overrides = new Dictionary<int, HashSet<Override>>();
        
        /// <summary>
        /// Adds an override to a tree.
        /// </summary>
        /// <param name="treeID">The ID of the tree to receive the override.</param>
        /// <param name="newOverride">The override to add.</param>
        public virtual void AddOverride(int treeID, Override newOverride)
        {
            if (!m_Overrides.ContainsKey(treeID)) m_Overrides[treeID] = new HashSet<Override>();

            m_Overrides[treeID].Add(newOverride);
        }
        
        /// <summary>
        /// Removes an override from a tree.
        /// </summary>
        /// <param name="treeID">The ID of the tree to remove the override from.</param>
        /// <param name="oldOverride">The override instance to remove.</param>
        public virtual void RemoveOverride(int treeID, Override oldOverride)
        {
            if (!m_Overrides.ContainsKey(treeID)) return;
            
            m_Overrides[treeID].Remove(oldOverride);
        }
        
        /// <summary>
        /// Checks to see if tree should break before executing a component.
        /// </summary>
        /// <param name="tree">The tree to check.</param>
        /// <param name="componentID">The ID of the component.</param>
        public bool ShouldBreak(Tree tree, int componentID)
        {
            // Looks up by tree.ID directly, so a tree that never received an ID uses key 0.
            if (!m_BreakPoints.ContainsKey(tree.ID)) return false;

            BreakPoint breakPoint = m_BreakPoints[tree.ID].Where(current => current.ComponentID == componentID).FirstOrDefault();

            return breakPoint != null && breakPoint.Enabled;
        }
        
        /// <summary>
        /// Gets the full break point list for a tree.
        /// </summary>
        /// <returns>The break points.</returns>
        /// <param name="treeID">The ID of the tree to retrieve break points for.</param>
        public BreakPoint[] GetBreakPoints(int treeID)
        {
            if (!m_BreakPoints.ContainsKey(treeID)) return new BreakPoint[0];
            
            return m_BreakPoints[treeID].ToArray(); 
        }
        
        /// <summary>
        /// Gets the break point link to a given component if any.
        /// </summary>
        /// <returns>The break point or null if none.</returns>
        /// <param name="treeID">The ID of the tree to retrieve the break point for.</param>
        /// <param name="componentID">The ID of the component.</param>
        public BreakPoint GetBreakPoint(int treeID, int componentID)
        {
            return GetBreakPoints(treeID).Where(current => current.ComponentID == componentID).FirstOrDefault();
        }
        
        /// <summary>
        /// Adds a break point to a tree.
        /// </summary>
        /// <param name="treeID">The ID of the tree to receive the break point.</param>
        /// <param name="point">The break point to add.</param>
        public virtual void AddBreakPoint(int treeID, BreakPoint point)
        {
            if (!m_BreakPoints.ContainsKey(treeID)) m_BreakPoints[treeID] = new HashSet<BreakPoint>();

            // Adding a point for a component that already has one keeps the existing instance,
            // since equality is by component ID.
            m_BreakPoints[treeID].Add(point);
        }
        
        /// <summary>
        /// Removes a break point from a tree.
        /// </summary>
        /// <param name="treeID">The ID of the tree to remove the break point from.</param>
        /// <param name="point">The break point to remove.</param>
        public virtual void RemoveBreakPoint(int treeID, BreakPoint point)
        {
            if (!m_BreakPoints.ContainsKey(treeID)) return;

            // Removal matches by component ID, so any instance with the same ID removes the stored
            // one.
            m_BreakPoints[treeID].Remove(point);
        }
        private Dictionary<int, HashSet<BreakPoint>> m_BreakPoints = new Dictionary<int, HashSet<BreakPoint>>();
        
        #endregion
    }
}
