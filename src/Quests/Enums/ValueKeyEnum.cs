namespace Quests.Enums
{
    /// <summary>
    /// Which figure of a statistic a quest step counts: the running total since the quest began, or
    /// the last value as it stands.
    /// </summary>
    public enum ValueKeyEnum
    {
        Total,
        Last
    }
}
