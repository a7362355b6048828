namespace Survival.GlobalMap
{
    /// <summary>
    /// Where the player is relative to the islands: while an island is in sight of the raft the
    /// sea map can be opened.
    /// </summary>
    public class PlayerPositionManager
    {
        public static bool IsIslandVisible { get; set; } = true;
    }
}
