/*
 * Resolves a pickable by uid and grants its contents when it is taken. Each ordinary entry is
 * added through the AddItem signal and counted in statistics, special entries are only logged, and
 * a random pickable can also award experience.
 */
using Adrvertise;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using UnityEngine;

namespace Survival.Controllers
{
    public class PickablesManager
    {
        private readonly ItemGenerator _generators;
        private readonly Pickables _pickables;
        private readonly AddItem _addItem;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly AddExpirience _addExpirience;
        private readonly AnalyticsRaft _analyticsRaft;

        public PickablesManager(
            ItemGenerator generators,
            Pickables pickables,
            AddItem addItem,
            StatisticsAdd statisticsAdd,
            AddExpirience addExpirience,
            AnalyticsRaft analyticsRaft
        )
        {
            _generators = generators;
            _pickables = pickables;
            _addItem = addItem;
            _statisticsAdd = statisticsAdd;
            _addExpirience = addExpirience;
            _analyticsRaft = analyticsRaft;
        }

        public IPickable Get(string uid)
        {
            // Pickables are looked up first, and the item generators are used only when that
            // lookup returns null.
            return _pickables.Get(uid) ?? _generators.Get(uid);
        }
        
        public void TakeWithAnalytics(string uid, bool isExp)
        {
            // Resolves the pickable for analytics. Take then resolves it a second time.
            _analyticsRaft.GetFloatingItem(Get(uid));
            
            Take(uid, isExp);
        }

        public void Take(string uid, bool isExp)
        {
            var pickable = Get(uid);

            var all = 0;
            
            _statisticsAdd.Fire($"container.collected.{uid}", 1);
            // Entries with uid "Nothing" that are not special are skipped entirely. For example,
            // Wood×3, Nothing and one special entry give one add of 3, one log line, and all = 3.
            foreach (var entry in pickable.GetEntries())
            {
                if (!entry.Special && entry.Uid != "Nothing")
                {
                    var count = entry.Count;
                    all += count;
                    _addItem.Fire(entry.Uid, count);
                    _statisticsAdd.Fire($"resource.collected.{entry.Uid}", count);
                }
                else if(entry.Special)
                {
                    AddSpecial(entry);
                }
            }

            if (isExp)
            {
                // With isExp true the pickable must be a PickableRandom, otherwise the cast throws
                // InvalidCastException. Five experience is awarded only while IsAvailable is true.
                var random = (PickableRandom) pickable;
                if (random.IsAvailable)
                {
                    _addExpirience.Fire(5);
                }
            }

            // Sent even when all is zero.
            _statisticsAdd.Fire($"resource.collected.all", all);
        }

        private void AddSpecial(IItemEntry item)
        {
            // Special entries are only written to the log and are not added to any container.
            Debug.Log($"Собран специальный предмет {item.Uid} в количестве {item.Count}");
        }
    }
}
