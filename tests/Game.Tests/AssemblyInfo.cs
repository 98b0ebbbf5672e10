// The engine stand-in keeps its scene, clock and input in static state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
