namespace Survival.Signals
{
    /// <summary>
    /// What a construction stands on, which decides its neighbours and its support.
    /// </summary>
    public enum SectionType
    {
        Ground,
        Wall,
        Center,
        InWater,
        InWaterConnected,
        AirGround
    }
}
