namespace Survival
{
    /// <summary>
    /// An inclusive range of counts, e.g. how many chests of a kind an island gets.
    /// </summary>
    [System.Serializable]
    public class Range
    {
        public int Min;
        public int Max;

        public Range()
        {
        }

        public Range(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
