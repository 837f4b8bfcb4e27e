using Xunit;

/// <summary>
/// Tests that drive the engine stand-in in this process share its static state, so they run one
/// at a time; the tests that start the player as a process run beside them.
/// </summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
