namespace Survival
{
    /// <summary>
    /// The screen the player is on. None, Default, World and Game are one state: no window is
    /// open and the player moves and acts in the world (the HUD sets None, movement checks
    /// Default, the controls panel World, the activities Game).
    /// </summary>
    public enum ScreenState
    {
        None = 0,
        Default = None,
        World = None,
        Game = None,
        Pause,
        Backpack,
        Crafting
    }
}
