// The game keeps statics and one world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
