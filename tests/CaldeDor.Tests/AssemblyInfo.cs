using Xunit;

// Tests share static state (DraririxConfig, Log, Trace listeners, the config file), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
