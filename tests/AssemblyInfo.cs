using Xunit;

// The Unity stand-in keeps one player (objects, time, scenes) per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
