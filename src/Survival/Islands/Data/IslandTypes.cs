namespace Survival.Islands.Data
{
    /// <summary>
    /// The kinds of island; each has its own prefab, picture and number of places for chests,
    /// enemies and trash.
    /// </summary>
    public enum IslandTypes
    {
        Tutorial,
        Small,
        Medium,
        Big
    }
}
