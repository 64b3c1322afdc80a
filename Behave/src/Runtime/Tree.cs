using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Behave.Runtime
{
    /// <summary>
    /// Represents a generic tree component.
    /// </summary>
    public abstract class Tree
    {
        #region Instantiation

        /// <summary>
        /// Initializes a new instance of the <see cref="Tree"/> class.
        /// </summary>
        protected Tree() { }

        #endregion

        #region Decorations

        /// <summary>
        /// The owning agent.
        /// </summary>
        private IAgent m_Owner;

        /// <summary>
        /// Sets the owning agent of the tree.
        /// </summary>
        /// <param name="owner">The owning agent.</param>
        protected void Init(IAgent owner)
        {
            // The owner stored here is the agent used by the parameterless Tick, ForceTick and
            // Reset overloads.
            m_Owner = owner;
        }
                

        /// <summary>
        /// Gets or sets the unique ID of the tree.
        /// </summary>
        /// <value>The tree ID.</value>
        public int ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                m_ID = value;
            }
        }
        private int m_ID;
        
        #endregion

        #region Ticking

        /// <summary>
        /// Gets the data size.
        /// </summary>
        /// <value>The size of the data.</value>
        public abstract int DataSize { get; }

        /// <summary>
        /// Gets if tick is active.
        /// </summary>
        /// <value><c>true</c> if tick is active; otherwise, <c>false</c>.</value>
        public abstract bool TickActive { get; }

        /// <summary>
        /// Gets or sets the active context.
        /// </summary>
        /// <value>The context the agent for the duration of the Tick of Reset.</value>
        public abstract int ActiveContext { get; set; }
        
        /// <summary>
        /// Gets the time between ticks in seconds. A value of 0 or less means as fast as possible.
        /// </summary>
        /// <value>The frequency.</value>
        public abstract float Frequency { get; }

        /// <summary>
        /// Gets whether the tree supports debugging. This is false unless the tree has been built in debug mode.
        /// </summary>
        /// <value>If debug is available.</value>
        public abstract bool DebugAvailable { get; }

        /// <summary>
        /// Gets the active ID.
        /// </summary>
        /// <value>The active ID.</value>
        public abstract int ActiveID { get; }

        /// <summary>
        /// Gets the active string parameter.
        /// </summary>
        /// <value>The active string parameter.</value>
        public abstract string ActiveStringParameter { get; }

        /// <summary>
        /// Gets the active float parameter.
        /// </summary>
        /// <value>The active float parameter.</value>
        public abstract float ActiveFloatParameter { get; }

        /// <summary>
        /// Gets the active agent.
        /// </summary>
        /// <value>The active agent.</value>
        public abstract IAgent ActiveAgent { get; }

        /// <summary>
        /// Gets the active data.
        /// </summary>
        /// <value>The active data.</value>
        public abstract object ActiveData { get; }

        /// <summary>
        /// Gets the actual timestamp of when the tree was last ticked, irregardless of iteration.
        /// </summary>
        /// <value>The timestamp.</value>
        public abstract int LastTicked { get; }

        /// <summary>
        /// Gets or sets the last ticked action.
        /// </summary>
        /// <value>The last ticked action.</value>
        public abstract int LastTickedAction { get; set; }

        /// <summary>
        /// Gets or sets the last ticked decorator.
        /// </summary>
        /// <value>The last ticked decorator.</value>
        public abstract int LastTickedDecorator { get; set; }

        /// <summary>
        /// Gets the time of the last tick in seconds since application startup.
        /// </summary>
        /// <value>The last tick time.</value>
        public abstract float LastTickTime { get; }

        /// <summary>
        /// Gets or sets the tick of the tree. If the tree is stopped this is called when the tree is activated instead.
        /// </summary>
        /// <param name="agent">The agent instance on which the tick is run.</param>
        /// <param name="sender">The original tree that issued the Tick.</param>
        /// <param name="data">
        /// A contextual parameter, which can be anything - if the tree uses
        /// data at all. This is intended for blackboard scenarios where something, which isn't
        /// guaranteed to be an attached component, could contain contextual information.
        /// <para>
        /// Should this parameter not be applicable, a value of null is acceptable.
        /// </para>
        /// </param>
        /// <returns>The result of the Tick.</returns>
        public abstract BehaveResult Tick(IAgent agent, Tree sender, object data);

        /// <summary>
        /// Gets or sets the reset of the tree - run when a tree is deactivated.<para />
        /// Implementations fo this property need to carefully adhere to the tree structure,
        /// since Reset is intended to clean up partial state left by a ticking tree. Failing to
        /// do so can cause lasting adverse effects beyond the tree itself.
        /// <para />
        /// Be sure to add a RequiredTypeAttribute to any action implementation that need specific
        /// data context values.
        /// </summary>
        /// <param name="agent">The agent instance on which the tick is run.</param>
        /// <param name="sender">The original tree that issued the Tick.</param>
        /// <param name="data">
        /// A contextual parameter, which can be anything - if the tree uses
        /// data at all. This is intended for blackboard scenarios where something, which isn't
        /// guaranteed to be an attached component, could contain contextual information.
        /// <para>
        /// Should this parameter not be applicable, a value of null is acceptable.
        /// </para>
        /// </param>
        public abstract void Reset(IAgent agent, Tree sender, object data);

        /// <summary>
        /// Ticks a specific agent of the tree by ID, also setting string and float parameters.
        /// </summary>
        /// <param name="id">The ID of the target agent.</param>
        /// <param name="init">Whether or not the source tree is ticking or initializing.</param>
        /// <param name="sender">The original tree that issued the Tick.</param>
        /// <param name="stringParameter">The string parameter to set or null to use default.</param>
        /// <param name="floatParameter">The float parameter to set or null to use default.</param>
        /// <returns>The result of the tick.</returns>
        public abstract BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter);

        /// <summary>
        /// Resets a specific agent from the tree by ID, also setting string and float parameters.
        /// </summary>
        /// <param name="id">The ID of the target agent.</param>
        /// <param name="sender">The original tree that issued the Reset.</param>
        /// <param name="stringParameter">The string parameter to set or null to use default.</param>
        /// <param name="floatParameter">The float parameter to set or null to use default.</param>
        public abstract void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter);

        #endregion

        #region Internal

        /// <summary>
        /// Gets if a full init is ticking.
        /// </summary>
        /// <value><c>true</c> if init is ticking; otherwise, <c>false</c>.</value>
        public abstract bool TickInit { get; }

        #endregion
        
        #region Utility Methods

        // Convenient way to turn an expression into a tree result
        public static BehaveResult Result(bool value)
        {
            // Maps true to Success and false to Failure; Running is never produced here.
            return value ? BehaveResult.Success : BehaveResult.Failure;
        }

        // Convenient way to invert decorator results
        public static BehaveResult Invert(BehaveResult value)
        {
            // Only Success and Failure swap; Running and any other value pass through unchanged.
            switch (value)
            {
                case BehaveResult.Success: return BehaveResult.Failure;
                case BehaveResult.Failure: return BehaveResult.Success;
                default: return value;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Gets the library actions.
        /// </summary>
        /// <value>The library actions.</value>
        public abstract Type LibraryActions { get; }

        /// <summary>
        /// Gets the names of the library actions.
        /// </summary>
        /// <value>The library action names.</value>
        public virtual string[] LibraryActionNames
        {
            // LibraryActions must be an enum type, otherwise Enum.GetNames throws
            // ArgumentException.
            get { return Enum.GetNames(LibraryActions); }
        }

        #endregion

        #region Reflection

        /// <summary>
        /// Gets the name of the tree.
        /// </summary>
        /// <value>The name of the tree.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the component ID of the active component.
        /// </summary>
        /// <value>The active component.</value>
        public abstract int ActiveComponent { get; }

        /// <summary>
        /// Sets whether or not the forward methods should be member methods
        /// of this class or not.
        /// </summary>
        /// <value><c>true</c> if the methods should be members; otherwise, <c>false</c>.</value>
        public abstract bool Plugged { get; set; }

        /// <summary>
        /// Ticks the tree continuously up to a given maximum amount of iterations.
        /// </summary>
        /// <param name="iterationCap">The maximum amount of iterations.</param>
        /// <returns>The last tick result.</returns>
        public BehaveResult TickContinuously(int iterationCap = 1024)
        {
            // Runs at least one tick even when iterationCap is zero or negative.
            BehaveResult result;

            int i = 0;

            do
            {
                // An unplugged tree makes Tick return Running, so the loop then runs until the cap
                // is reached.
                result = Tick();
            }
            while (++i < iterationCap && result == BehaveResult.Running);

            return result;
        }

        /// <summary>
        /// Ticks the tree continuously up to a given maximum amount of iterations.
        /// </summary>
        /// <param name="agent">The agent to run on.</param>
        /// <param name="data">The context parameter.</param>
        /// <param name="iterationCap">The maximum amount of iterations.</param>
        /// <returns>The last tick result.</returns>
        public BehaveResult TickContinuously(IAgent agent, object data, int iterationCap = 1024)
        {
            BehaveResult result;

            int i = 0;

            do
            {
                result = Tick(agent, data);
            }
            while (++i < iterationCap && result == BehaveResult.Running);

            return result;
        }

        /// <summary>
        /// Ticks the tree using the owning agent.
        /// </summary>
        /// <returns>The result of the Tick.</returns>
        public BehaveResult ForceTick()
        {
            // Unlike Tick(), this calls the abstract Tick directly, so it runs even when the tree
            // is not plugged.
            return Tick(m_Owner, this, null);
        }

        /// <summary>
        /// Gets or sets the reset of the tree - run when a tree is deactivated.<para />
        /// Implementations fo this property need to carefully adhere to the tree structure,
        /// since Reset is intended to clean up partial state left by a ticking tree. Failing to
        /// do so can cause lasting adverse effects beyond the tree itself.
        /// <para />
        /// Be sure to add a RequiredTypeAttribute to any action implementation that need specific
        /// data context values.
        /// </summary>
        public void Reset()
        {
            Reset(m_Owner, this, null);
        }

        /// <summary>
        /// Resets the tree for a given agent with a given context parameter.
        /// </summary>
        /// <param name="agent">The agent to reset.</param>
        /// <param name="data">The context parameter.</param>
        public void Reset(IAgent agent, object data)
        {
            Reset(agent, this, data);
        }

        /// <summary>
        /// Calls Tick on self.
        /// </summary>
        /// <returns>The active component result.</returns>
        public BehaveResult Tick()
        {
            // When the tree is not plugged the tick is skipped and reported as Running, so callers
            // keep waiting instead of resetting.
            if (Plugged)
            {
                return Tick(m_Owner, this, null);
            }
            
            return BehaveResult.Running;
        }

        /// <summary>
        /// Ticks the tree for a given agent with a given context parameter.
        /// </summary>
        /// <param name="agent">The agent to run on.</param>
        /// <param name="data">The context parameter.</param>
        /// <returns>The result of the tick.</returns>
        public BehaveResult Tick(IAgent agent, object data)
        {
            if (Plugged)
            {
                return Tick(agent, this, data);
            }

            return BehaveResult.Running;
        }

        /// <summary>
        /// Calls Tick while catching exceptions, which will be logged and reset the tree.
        /// </summary>
        /// <param name="handleExceptions">
        ///     Whether or not exceptions should be caught and handled
        /// </param>
        public void TickWrapping(bool handleExceptions = false)
        {
            try
            {
                // A finished tree, whether Success or Failure, is reset right away so its next
                // tick starts from the beginning.
                if (Tick() != BehaveResult.Running)
                {
                    Reset();
                }
            }
            catch (Exception e)
            {
                // Without handleExceptions the exception is rethrown and the tree is left in
                // whatever partial state the tick reached.
                if (handleExceptions)
                {
                    Resources.LogError("In-tick exception, resetting tree: " + e);
                    Reset();
                }
                else
                {
                    // "throw e" replaces the original stack trace with this frame.
                    throw e;
                }
            }
        }

        /// <summary>
        /// Calls Tick while catching exceptions, which will be logged and reset the tree.
        /// </summary>
        /// <param name="agent">The agent to run on.</param>
        /// <param name="data">The context parameter.</param>
        /// <param name="handleExceptions">
        ///     Whether or not exceptions should be caught and handled
        /// </param>
        public void TickWrapping(IAgent agent, object data, bool handleExceptions = false)
        {
            try
            {
                // Same rule as TickWrapping(): any result other than Running resets the tree for
                // this agent and data.
                if (Tick(agent, data) != BehaveResult.Running)
                {
                    Reset(agent, data);
                }
            }
            catch (Exception e)
            {
                if (handleExceptions)
                {
                    Resources.LogError("In-tick exception, resetting tree: " + e);
                    Reset(agent, data);
                }
                else
                {
                    // "throw e" replaces the original stack trace with this frame.
                    throw e;
                }
            }
        }

        #endregion

        #region Forwards

        /// <remarks>
        /// If a name is defined for an action via an attribute, it is used instead.
        /// </remarks>
        /// <summary>
        /// Queries the tree for forwarding methods matching a given naming convention. if found,
        /// the tree will invoke these methods instead of the default ticks.<para/>
        /// Methods should match the following pattern: InitPostfix, TickPostfix and ResetPostfix.
        /// </summary>
        /// <param name="target">The target to use or null to disable.</param>
        /// <param name="id">The ID of the component to reflect onto.</param>
        /// <param name="postfix">The postfix to search methods for.</param>
        protected void ReflectForwards(object target, int id, string postfix)
        {
            // An empty postfix leaves existing forwards untouched; a null target clears them.
            if (string.IsNullOrEmpty(postfix))
            {
                return;
            }

            if (target == null)
            {
                SetInitForward(id, null);
                SetTickForward(id, null);
                SetResetForward(id, null);
                return;
            }

            // Init Forward
            var initMethod = target.GetType().GetMethod("Init" + postfix, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, new Type[] { typeof(Tree) }, null);
            // A matching name with the wrong return type is skipped silently rather than reported.
            if (initMethod != null && initMethod.ReturnType == typeof(BehaveResult))
            {
                SetInitForward(id, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, initMethod));
            }

            // Tick Forward
            var tickMethod = target.GetType().GetMethod("Tick" + postfix, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, new Type[] { typeof(Tree) }, null);
            if (tickMethod != null && tickMethod.ReturnType == typeof(BehaveResult))
            {
                SetTickForward(id, (TickForward)Delegate.CreateDelegate(typeof(TickForward), target, tickMethod));
            }

            // Reset Forward
            var resetMethod = target.GetType().GetMethod("Reset" + postfix, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, new Type[] { typeof(Tree) }, null);
            // Reset forwards must return void, unlike Init and Tick forwards, which must return
            // BehaveResult.
            if (resetMethod != null && resetMethod.ReturnType == typeof(void))
            {
                SetResetForward(id, (ResetForward)Delegate.CreateDelegate(typeof(ResetForward), target, resetMethod));
            }
        }

        /// <summary>
        /// Sets the init forward of a component.
        /// </summary>
        /// <param name="id">The ID of the component.</param>
        /// <param name="init">The forward to use or null to disable.</param>
        /// <returns>Whether or not the forward was set successfully.</returns>
        public abstract bool SetInitForward(int id, TickForward init);

        /// <summary>
        /// Sets the tick forward of a component.
        /// </summary>
        /// <param name="id">The ID of the component.</param>
        /// <param name="tick">The forward to use or null to disable.</param>
        /// <returns>Whether or not the forward was set successfully.</returns>
        public abstract bool SetTickForward(int id, TickForward tick);

        /// <summary>
        /// Sets the reset forward of a component.
        /// </summary>
        /// <param name="id">The ID of the component.</param>
        /// <param name="reset">The forward to use or null to disable.</param>
        /// <returns>Whether or not the forward was set successfully.</returns>
        public abstract bool SetResetForward(int id, ResetForward reset);

        /// <summary>
        /// Queries the tree for forwarding methods. if found, the tree will invoke these methods
        /// instead of the default ticks.
        /// </summary>
        /// <param name="target">The target to use or null to disable.</param>
        public abstract void ReflectForwards(object target);

        /// <summary>
        /// Resets the forwards of all components.
        /// </summary>
        /// <param name="target">The target to use or null to disable.</param>
        public abstract void ResetForwards(object target = null);

        #endregion
        
        #region Misc

        /// <summary>
        /// Gets the asset data of this tree.
        /// </summary>
        /// <value>The asset data.</value>
        public abstract byte[] AssetData { get; }
        
        /// <summary>
        /// Gets the active reference tree during a tick.
        /// </summary>
        /// <value>The active reference tick.</value>
        public abstract Tree ActiveReferenceTree { get; }

        #endregion
    }
}
