using Xunit;

// The engine stand-in keeps its state in statics, as the engine did: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
