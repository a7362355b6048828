namespace Survival.Models
{
    /// <summary>
    /// A named number kept in the save, e.g. a station's "Level" or a slot's "Timestamp" ticks.
    /// </summary>
    [System.Serializable]
    public class LongEntry
    {
        public string Key;
        public long Value;
    }
}
