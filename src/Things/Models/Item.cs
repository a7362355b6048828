using System;
using Things.Enums;

namespace Things.Models
{
    /// <summary>
    /// One entry of the item database: what a thing looks like, stacks to, costs and does when used.
    /// </summary>
    [Serializable]
    public class Item
    {
        [Serializable]
        public class BuildData
        {
            public string Element = string.Empty;
        }

        [Serializable]
        public class ConsumeData
        {
            public int Hunger;
            public int Thirst;
        }

        public ThingType Uid;
        public string Icon;
        public string BackgroundIcon;
        public ThingClass Kind;
        public ThingUse Use;
        public int StackSize = 1;
        public int Cost;
        public bool Single;
        public BuildData OnBuild = new BuildData();
        public ConsumeData OnConsume = new ConsumeData();
    }
}
