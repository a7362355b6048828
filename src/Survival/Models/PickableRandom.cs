using System.Collections.Generic;
using Survival.Signals;

namespace Survival.Models
{
    /// <summary>
    /// A pickable whose items are rolled on each take: each item gives Min..Max (both included)
    /// with its Chance in percent. IsAvailable tells whether the last roll gave anything.
    /// </summary>
    [System.Serializable]
    public class PickableRandom : IPickable
    {
        public string Uid;
        public List<RandomItem> Items = new List<RandomItem>();

        public bool IsAvailable { get; private set; }

        string IPickable.Uid => Uid;

        public List<IItemEntry> GetEntries()
        {
            var entries = new List<IItemEntry>();
            foreach (var item in Items)
            {
                if (UnityEngine.Random.Range(0f, 100f) >= item.Chance)
                {
                    continue;
                }

                var count = UnityEngine.Random.Range(item.Min, item.Max + 1);
                if (count > 0)
                {
                    entries.Add(new ItemEntry {Uid = item.Uid, Count = count, Special = item.Special});
                }
            }

            IsAvailable = entries.Exists(e => e.Uid != "Nothing");
            return entries;
        }

        [System.Serializable]
        public class RandomItem
        {
            public string Uid;
            public int Min;
            public int Max;
            public float Chance = 100;
            public bool Special;
        }
    }
}
