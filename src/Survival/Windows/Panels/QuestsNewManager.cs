/*
 * Keeps the list of quests the player has started, with progress on their visible conditions and
 * their rewards, and saves it through the data service under one key. Load runs on initialize.
 * StartQuest adds a quest built from its database entry, RefreshQuest raises its progress, and
 * DoneQuest marks it done and immediately asks the inventory flow to place the rewards. When the
 * inventory reports enough space, the callback set by ListenDone receives the database quest and
 * the entry is removed. While the panel listens, the view shows the sorted list; on Unlisten every
 * quest still marked New becomes None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Models;
using ModestTree;
using Quests;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels {
    public class QuestsNewManager : IQuest, IInitializable, IPanel {
        private readonly UINewQuestsPanel _view;
        private readonly QuestsDatabase _db;
        private readonly IDataService _dataService;
        private readonly AddItemGroup _addItems;
        private readonly OnBack _onBack;
       
        /// <summary>
        /// In-memory copy of the saved list. Every change is followed by Save, which writes the
        /// whole object.
        /// </summary>
        private QuestsJson _quests = new QuestsJson();
        /// <summary>
        /// Set by ListenDone. OnRewardTaken invokes it directly, so it must be set before any
        /// reward is taken.
        /// </summary>
        private Action<Quest> _onDone;
        
        public string Uid => "QuestsNew";
        
        private const string QUESTS_KEY = "QuestsInProgress";

        public QuestsNewManager(
            UINewQuestsPanel view,
            IDataService dataService,
            AddItemGroup addItems,
            OnBack onBack,
            QuestsDatabase db) {
            
            _view = view;
            _db = db;
            _addItems = addItems;
            _dataService = dataService;
            _onBack = onBack;
        }

        /// <summary>
        /// Drops every quest and overwrites the saved data with the empty list.
        /// </summary>
        public void Clear() {
            _quests = new QuestsJson();
            Save();
        }

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        /// <summary>
        /// Sorts the list and pushes it to the view before wiring the take and show callbacks, so
        /// the view's indexes match _quests.Quests.
        /// </summary>
        public void Listen() {
            Refresh();
            _view.Listen(OnTake, OnShow);
        }
        
        public void ListenDone(Action<Quest> onDone) {
            _onDone = onDone;
        }

        /// <summary>
        /// Clearing the New state here means a quest shows as new only until the first time the
        /// panel stops listening.
        /// </summary>
        public void Unlisten() {
            _view.Unlisten();
            SetNoneState();
        }
        
        public void Initialize() => Load();

        /// <summary>
        /// State sorts by its numeric value: New (2), then None (1), then Done (0). Within one
        /// state the latest StartTime comes first. The sorted list replaces the stored one, so
        /// indexes used later refer to this order.
        /// </summary>
        private void Refresh() {
            _quests.Quests = _quests.Quests.OrderByDescending(x => x.State)
                .ThenByDescending(x => x.StartTime).ToList();
            _view.Set(_quests.Quests);
        }

        /// <summary>
        /// Conditions from the entry are read at the same index as the database conditions. The
        /// entry must therefore carry at least as many conditions as the database quest.
        /// </summary>
        private void AddQuest(QuestEntry quest) {
            var conditionsJson = new List<Condition>();
            var rewards = new List<Reward>();

            var dbQuest = _db.Get(quest.Uid);
            // Only visible conditions are stored; RefreshQuest pairs them with the visible ones.
            for (var i = 0; i < dbQuest.Conditions.Count; ++i) {
                if (!dbQuest.Conditions[i].Visible) continue;
                var condition = new Condition {
                    Icon = dbQuest.Conditions[i].KeyIcon,
                    Max = dbQuest.Conditions[i].Value,
                    Count = quest.Conditions[i].Count
                };
                
                conditionsJson.Add(condition);
            }

            foreach (var reward in dbQuest.Rewards) {
                var cell = new Cell();
                cell.Set(reward.Item, reward.Amount);
                var rewardJson = new Reward {Cell = cell};
                
                rewards.Add(rewardJson);
            }
            
            // StartTime is local time in ticks and is used for sorting in Refresh.
            var questJson = new QuestJson {
                Uid = quest.Uid,
                StartTime = DateTime.Now.Ticks,
                Icon = quest.Icon,
                Conditions = conditionsJson,
                Rewards = rewards,
                State = State.New
            };
            
            _quests.Quests.Add(questJson);
        }

        private bool Contains(string uid) => _quests.Quests.Exists(x => x.Uid == uid);

        /// <summary>
        /// Save runs once for each quest switched from New rather than once at the end. When no
        /// quest is New, nothing is written.
        /// </summary>
        private void SetNoneState() {
            foreach (var quest in _quests.Quests) {
                if (quest.State != State.New) continue;
                quest.State = State.None;
                Save();
            }
        }

        /// <summary>
        /// The rewards are handed to the inventory as cells. OnRewardTaken runs only when the
        /// inventory observer calls OnSpaceEnough, so the quest is removed only from that callback.
        /// </summary>
        private void OnTake(int index) {
            void OnSpaceEnough() => OnRewardTaken(index);
            
            var cells = _quests.Quests[index].Rewards.Select(x => x.Cell).ToArray();
            
            var inventoryObserverData = new InventoryObserver.Data {
                Cells = cells,
                OnSpaceEnough = OnSpaceEnough,
                Placement = "QuestDone"
            };
            
            _addItems.Fire(inventoryObserverData);
        }

        /// <summary>
        /// OnBack fires before the index is checked, so it fires even when the index turns out to
        /// be invalid.
        /// </summary>
        private void OnRewardTaken(int index) {
            _onBack.Fire();

            if (index < 0 || index >= _quests.Quests.Count) {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }
            
            var quest = _quests.Quests[index];
            if (quest == null) {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }

            var questDb = _db.Get(quest.Uid);
            // The done callback receives the database definition, not the stored JSON. The entry
            // is then removed and the list saved.
            _onDone(questDb);
            _quests.Quests.RemoveAt(index);
            Save();
        }

        private void OnShow() { }

        /// <summary>
        /// If no data is saved under the key, the empty list from the field initializer stays.
        /// </summary>
        private void Load() {
            if (!_dataService.Has(QUESTS_KEY)) return;
            
            _quests = _dataService.GetObject<QuestsJson>(QUESTS_KEY);
        }

        private void Save() => _dataService.SetObject(QUESTS_KEY, _quests);

        /// <summary>
        /// A uid already in the list is ignored, so starting the same quest twice keeps the first
        /// entry and its progress.
        /// </summary>
        public void StartQuest(QuestEntry entry) {
            if (Contains(entry.Uid)) return;
            AddQuest(entry);
            Save();
        }

        /// <summary>
        /// An unknown uid returns without saving anything.
        /// </summary>
        public void RefreshQuest(QuestEntry entry) {
            var index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            if (index == -1) return;
            var questJson = _quests.Quests[index];

            var conditionsJson = questJson.Conditions;
            var dbQuest = _db.Get(entry.Uid);
            for (int i = 0, j = -1; i < dbQuest.Conditions.Count; ++i) {
                // Stored condition j is the j-th visible one. Progress only goes up. A lower
                // incoming count is skipped, and a higher one is clamped to the database maximum,
                // e.g. 12 against max 10 gives 10.
                if (!dbQuest.Conditions[i].Visible || conditionsJson[++j].Count >= entry.Conditions[i].Count) continue;
                conditionsJson[j].Count = Mathf.Clamp((int) entry.Conditions[i].Count, 0, (int) dbQuest.Conditions[i].Value);
            }
            
            Save();
        }

        /// <summary>
        /// FindIndex returns -1 for an unknown uid, and the range check turns that into a logged
        /// error.
        /// </summary>
        public void DoneQuest(QuestEntry entry) {
            var index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            var quest = index < _quests.Quests.Count && index >= 0
                ? _quests.Quests[index]
                : null;
            if (quest == null) {
                Debug.LogErrorFormat("[{0}] can't find done quest {1}. Index = {2}", GetType(), entry.Uid, index);
                return;
            }
            
            // Refreshing StartTime puts this quest first among done quests at the next sort.
            // OnTake then starts the reward flow with the current index.
            quest.StartTime = DateTime.Now.Ticks;
            quest.State = State.Done;
            Save();
            OnTake(index);
        }

        /// <summary>
        /// Looks at the last quest in the stored order and returns the icon of its first condition
        /// whose Count is not within 0.1 of Max. For example, conditions 10/10 and 3/5 return the
        /// second condition's icon. With no quests, or with all conditions met, it returns "quest".
        /// </summary>
        public string GetCurrentIcon() {
            if (_quests.Quests.IsEmpty()) return "quest";
            var quest = _quests.Quests.Last();
            if (quest == null) return "quest";
                    
            for (var i = 0; i < quest.Conditions.Count; ++i) {
                var condition = quest.Conditions[i];
                if (Math.Abs(condition.Count - condition.Max) < 0.1f) continue;
                return condition.Icon;
            }
                    
            return "quest";
        }
                
        /// <summary>
        /// Count and Max are doubles. RefreshQuest keeps Count between 0 and the database value.
        /// </summary>
        [Serializable]
        public class Condition {
            public string Icon;
            public double Count;
            public double Max;
        }
        
        [Serializable]
        public class Reward {
            public Cell Cell;
        }

        [Serializable]
        public class QuestJson {
            public string Uid;
            public long StartTime;
            public string Icon;
            public List<Condition> Conditions;
            public List<Reward> Rewards;
            public State State;
        }
        
        /// <summary>
        /// The constructor gives a non-null list, which Load replaces with the deserialized one.
        /// </summary>
        [Serializable]
        public class QuestsJson {
            public List<QuestJson> Quests;

            public QuestsJson() {
                Quests = new List<QuestJson>();
            }
        }
        
        /// <summary>
        /// The member order sets the numeric values that Refresh sorts by, so reordering the
        /// members changes which quests show first.
        /// </summary>
        [Serializable]
        public enum State {
            Done,
            None,
            New,
        }
    }
}
