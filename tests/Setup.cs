using Xunit;

// The engine stand-in and the debugger keep process-wide state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
