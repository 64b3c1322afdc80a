namespace Behave.Runtime
{
    /// <summary>
    /// The outcome of ticking a tree or one of its components.
    /// </summary>
    public enum BehaveResult
    {
        Running,
        Success,
        Failure
    }
}
