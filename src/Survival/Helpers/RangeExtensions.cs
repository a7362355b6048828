namespace Survival.Helpers
{
    public static class RangeExtensions
    {
        /// <summary>
        /// A random count from Min to Max, both included.
        /// </summary>
        public static int Random(this Range range)
        {
            return UnityEngine.Random.Range(range.Min, range.Max + 1);
        }
    }
}
