namespace Behave.Debugger
{
    /// <summary>
    /// Equality and hashing use ComponentID only, so a set holds at most one break point per
    /// component whatever its Enabled state.
    /// </summary>
    [System.Serializable]
    public class BreakPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Behave.Debugger.BreakPoint"/> class.
        /// </summary>
        /// <param name="componentID">The component ID to break at.</param>
        /// <param name="enabled">If enabled.</param>
        public BreakPoint(int componentID, bool enabled = true)
        {
            m_ComponentID = componentID;
            m_Enabled = enabled;
        }

        /// <summary>
        /// Gets the component ID.
        /// </summary>
        /// <value>The component ID.</value>
        public int ComponentID
        {
            get { return m_ComponentID; }
        }
        private int m_ComponentID;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Behave.Debugger.BreakPoint"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public virtual bool Enabled
        {
            get {
                return m_Enabled;
            }
            set {
                m_Enabled = value;
            }
        }
        private bool m_Enabled = true;

        /// <summary>
        /// Enabled is deliberately excluded, so an enabled and a disabled break point on the same
        /// component compare equal.
        /// </summary>
        public override bool Equals(object other)
        {
            return ((other is BreakPoint) && (m_ComponentID.Equals(((BreakPoint) other).m_ComponentID)));
        }

        public override int GetHashCode()
        {
            return m_ComponentID.GetHashCode();
        }
    }
}
