namespace Push.Local
{
    /// <summary>
    /// Fixed notification ids; station, study, radar, journey and free-coins pushes take the ints
    /// 100 to 123.
    /// </summary>
    public enum LocalPushIDs
    {
        YellowVsPlant = 125
    }
}
