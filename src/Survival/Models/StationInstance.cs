using System.Collections.Generic;
using Containers;
using Manufactures;

namespace Survival.Models
{
    /// <summary>
    /// One placed station: its recipes, input and output storages, the manufacture that runs the
    /// current recipe, the saved numbers (Data) and the upgrade steps.
    /// </summary>
    public class StationInstance
    {
        public string Name;
        public int[] Costs;
        public List<LongEntry> Data = new List<LongEntry>();
        public IManufacture Manufacture;
        public List<StationRecipe> Recipes = new List<StationRecipe>();
        public IStorage StorageInput;
        public IStorage StorageOutput;
        public Upgrade[] Upgrades;

        /// <summary>
        /// One upgrade step: reached after ProcessCount cycles, or bought for Dublons.
        /// </summary>
        [System.Serializable]
        public class Upgrade
        {
            public int Level;
            public float ProcessCount;
            public int Dublons;
        }
    }
}
