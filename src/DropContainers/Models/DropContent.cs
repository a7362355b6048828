using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DropContainers.Models
{
    /// <summary>
    /// What a container can drop: Rolls draws, each picking one item with a chance weighted by its
    /// Chance, then an amount between its Min and Max.
    /// </summary>
    [System.Serializable]
    public class DropContent
    {
        public int Rolls = 1;
        public List<DropItem> Items = new List<DropItem>();

        /// <summary>
        /// Draws the drop; the same uid drawn twice is added up, and "Nothing" gives nothing.
        /// </summary>
        public List<DropEntry> GetEntries()
        {
            var entries = new List<DropEntry>();
            var total = Items.Sum(i => i.Chance);

            for (var roll = 0; roll < Rolls && total > 0f; roll++)
            {
                var item = Draw(Random.Range(0f, total));
                if (item.Uid == "Nothing")
                {
                    continue;
                }

                var count = Random.Range(item.Min, item.Max + 1);
                var entry = entries.Find(e => e.Uid == item.Uid);
                if (entry == null)
                {
                    entries.Add(new DropEntry(item.Uid, count));
                }
                else
                {
                    entry.Count += count;
                }
            }

            return entries;
        }

        private DropItem Draw(float point)
        {
            foreach (var item in Items)
            {
                if (point < item.Chance)
                {
                    return item;
                }

                point -= item.Chance;
            }

            return Items.Last(i => i.Chance > 0f);
        }
    }
}
