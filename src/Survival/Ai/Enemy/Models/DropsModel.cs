namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// How many chests of each kind an island of one archipelago gets.
    /// </summary>
    [System.Serializable]
    public class DropsModel
    {
        public int Archipelago;
        public Range MainChest;
        public Range Chest;
        public Range Closed2Chest;
        public Range ClosedChest;
    }
}
