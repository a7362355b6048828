namespace Construct.Replace.Signals
{
    /// <summary>
    /// What the aim rests on for moving a building: nothing movable, or a building it detects.
    /// </summary>
    public enum ReplaceCondition
    {
        None,
        Detect
    }
}
