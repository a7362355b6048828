namespace Things.Enums
{
    /// <summary>
    /// What the player does with a thing held in the hands.
    /// </summary>
    public enum ThingUse
    {
        None,
        Axe,
        Hammer,
        MetalHammer,
        Hook
    }
}
