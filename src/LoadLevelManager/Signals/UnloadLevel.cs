using Zenject;

namespace LoadLevelManager.Signals
{
    /// <summary>
    /// The current scene is about to be left; its listeners let go of their signals.
    /// </summary>
    public class UnloadLevel : Signal<UnloadLevel> { }
}
