// The game keeps its state in statics and the engine stand-in is one world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
