using Xunit;

// Tests share static configuration and the registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
