using Xunit;

// The in-process engine's state is static, and two collections drive it (Engine and InProcessGame): the
// assembly runs its collections one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests that drive the engine stand-in in this process share its static state, so they run one
/// at a time; the tests that start the player as a process run beside them.
/// </summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
