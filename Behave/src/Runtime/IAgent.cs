namespace Behave.Runtime
{
    /// <summary>
    /// An object a tree runs on. Actions with no forward and no typed hook fall back to these.
    /// </summary>
    public interface IAgent
    {
        /// <summary>
        /// Ticks the active action or decorator of the sending tree.
        /// </summary>
        /// <param name="sender">The tree that issued the Tick.</param>
        /// <returns>The result of the tick.</returns>
        BehaveResult Tick(Tree sender);

        /// <summary>
        /// Resets the active action or decorator of the sending tree.
        /// </summary>
        /// <param name="sender">The tree that issued the Reset.</param>
        void Reset(Tree sender);
    }
}
