using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// What a station takes (Consume) and gives (Result) in one cycle of Duration seconds;
    /// SpeedUpTime is the seconds one speed-up takes off.
    /// </summary>
    [System.Serializable]
    public class StationRecipe
    {
        public Ingredient[] Consume;
        public Ingredient[] Result;
        public int Duration;
        public int SpeedUpTime;
    }
}
