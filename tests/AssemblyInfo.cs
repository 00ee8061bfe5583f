using Xunit;

// The UI keeps its state in statics (MessageClass), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
