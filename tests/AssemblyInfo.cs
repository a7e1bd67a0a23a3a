using Xunit;

// Tests change the current folder and share the camera stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
