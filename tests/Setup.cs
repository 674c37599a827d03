// The engine stand-in keeps one world in static state: tests run one at a time, each from a clean world.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
