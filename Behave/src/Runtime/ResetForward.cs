namespace Behave.Runtime
{
    /// <summary>
    /// A method a tree calls in place of the default reset of a component.
    /// </summary>
    /// <param name="sender">The tree that issued the call.</param>
    public delegate void ResetForward(Tree sender);
}
