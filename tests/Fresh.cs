using System.Reflection;
using BuffaloPlayer;
using Xunit;

// GameState is a single shared instance, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
    /// <summary>A new GameState in place of the shared one, as at the program's start.</summary>
    public static GameState State()
    {
        typeof(GameState).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return GameState.Instance;
    }

    /// <summary>A new GameState with the teams that DataLoader.Load builds, on their kickoff tiles.</summary>
    public static GameState Teams()
    {
        GameState state = State();
        DataLoader.Load();
        return state;
    }

    /// <summary>The scene as the example builds it, over a new GameState; its first frame has run.</summary>
    public static Scene Scene()
    {
        State();
        return new Scene();
    }
}
