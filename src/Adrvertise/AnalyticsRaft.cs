/*
 * Turns gameplay and monetisation callbacks into analytics events sent through the
 * AnalyticsManager. It also keeps the small amount of state some of those events need in the data
 * service. The constructor loads three pieces of saved state: the keys of one-time events already
 * sent, the count of islands left, and per-item pickup counters. One-time events (quest steps,
 * level-ups, video and retention milestones, the 20-coin spend) check that list first, then send,
 * append their key and save, so each fires at most once per saved profile. Other counters are
 * read, incremented and written back under their own keys on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Survival;

namespace Adrvertise
{
    public class AnalyticsRaft
    {
        /// <summary>
        /// Keys in the data service; the events list and floating items are stored as serialized
        /// objects, the rest as ints or a long.
        /// </summary>
        private const string SAVE_EVENTS = "save.last.events";
        private const string SAVE_ISLANDS = "save.visited.islands";
        private const string SAVE_ITEMS = "save.floating.items.counter";
        private const string SAVE_TUTORIAL_DEATH = "save.tutorial.death";
        private const string SAVE_SHOW_VIDEO = "save.show.video.5";
        private const string SAVE_TIME_IN_GAME = "save.time.in.game";
        private const string SAVE_SPENT_COINS = "save.spent.coins.20";

        private readonly AnalyticsManager _analyticsManager;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;

        /// <summary>
        /// Keys of one-time events already sent; IsAlreadySend searches it, and each one-time
        /// method appends to it and persists it through SaveEvents.
        /// </summary>
        private LastEvents _lastSendEvents = new LastEvents();
        /// <summary>
        /// Incremented only by OnIslandGoBack and persisted under SAVE_ISLANDS; OnIslandStart
        /// reports it plus one.
        /// </summary>
        private int _visitedIslands = 0;
        /// <summary>
        /// Per-Uid pickup counts for GetFloatingItem, persisted as a whole under SAVE_ITEMS.
        /// </summary>
        private FloatingItems _floatingItems = new FloatingItems();

        public AnalyticsRaft(AnalyticsManager analyticsManager, IDataService dataService, LocalizationManager localization)
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            _localization = localization;
            
            // Loading happens here so the dedupe list and counters hold saved values before any
            // event method reads them.
            LoadEvents();
            LoadIslands();
            LoadItems();
        }

        public void OnIslandStart()
        {
            // The count is wrapped in its own dictionary and nested under "count", e.g. after two
            // go-backs the payload is {count: {travel.count: "3"}}.
            var count = GetDictionary("travel.count", (_visitedIslands + 1).ToString());
            _analyticsManager.Event("game.island.travel", new Dictionary<string, object>(){{"count", count}});
        }
        public void OnIslandComplete() => _analyticsManager.Event("game.island.travel", GetDictionary("complete", string.Empty));

        public void OnIslandSpeedup(string type) => _analyticsManager.Event("game.island.travel", GetDictionary("speedup", type));

        public void OnIslandDie()
        {
            // The counter persists across sessions under SAVE_TUTORIAL_DEATH; the event is sent
            // with the new value before it is stored, so the first death reports "1".
            var count = 0;
            if (_dataService.Has(SAVE_TUTORIAL_DEATH))
                count = _dataService.GetInt(SAVE_TUTORIAL_DEATH);
            count += 1;
            _analyticsManager.Event("game.island.travel", GetDictionary("die", count.ToString()));
            _dataService.SetInt(SAVE_TUTORIAL_DEATH, count);
            _dataService.Save();
        }
        public void OnIslandGoBack()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("goback", string.Empty));
            // Only this method advances the visited-islands count, and it is saved immediately.
            _visitedIslands ++;
            SaveIslands();
        }

        public void OnDeathInTutorial() => _analyticsManager.Event("island.spider.die");

        public void OnCraftResources(string resource) => _analyticsManager.Event("game.craft.resources", GetDictionary("resource", resource));

        public void OnCraftBuilding(string buildingName) => _analyticsManager.Event("game.craft.building", GetDictionary("building", buildingName));

        public void OnStudyRecipe(string recipeName) => _analyticsManager.Event("game.craft.research", GetDictionary("recipe", recipeName));

        /// <summary>
        /// The building name is the key and the value joins "level" with the number, e.g. level 2
        /// gives {name: "level2"}.
        /// </summary>
        public void OnBuildingUpgrade(string buildingName, int level) => _analyticsManager.Event("game.craft.upgrade", GetDictionary(buildingName, "level"+level));

        /// <summary>
        /// Same shape as upgrades, e.g. 3 cells gives {name: "count3"}.
        /// </summary>
        public void OnBuildingExtendCells(string buildingName, int count) => _analyticsManager.Event("game.craft.process", GetDictionary(buildingName, "count"+count));

        public void StartQuest(string questUid)
        {
            // Quest events use the shortened English name, so two quests whose short names match
            // share the same dedupe key.
            var questName = GetQuestName(questUid);
            // The dedupe key ("start.name") differs from the event parameter ("name.start"); only
            // the key is stored.
            var keySend = "start." + questName;
            if(IsAlreadySend(keySend)) return;
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName+".start", string.Empty));
            _lastSendEvents.LastSendEvents.Add(keySend);
            SaveEvents();
        }

        public void FinishQuest(string questUid)
        {
            var questName = GetQuestName(questUid);
            var keySend = "finish." + questName;
            if(IsAlreadySend(keySend)) return;
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName+".finish", string.Empty));
            _lastSendEvents.LastSendEvents.Add(keySend);
            SaveEvents();
        }
        public void FinishStep(string questUid, int stepIndex)
        {
            var questName = GetQuestName(questUid);
            // Step keys add the index, e.g. short name build_raft with step 3 gives key
            // "finish.build_raft.3" and event parameter "build_raftSub3.finish".
            var keySend = "finish."+questName  + "." + stepIndex;
            if(IsAlreadySend(keySend)) return;
            var substepName = questName+"Sub"+stepIndex+".finish";
            _analyticsManager.Event("game.quest.steps", GetDictionary(substepName, string.Empty));
            _lastSendEvents.LastSendEvents.Add(keySend);
            SaveEvents();
        }

        #region Each Quest

        /// <summary>
        /// Builds a short lowercase id from the English localized quest name: words of three
        /// characters or fewer are dropped, the rest joined with underscores, then capped at 20
        /// characters. E.g. "Build the Big Raft" keeps "Build" and "Raft", giving "build_raft". If
        /// every word is that short the result is empty.
        /// </summary>
        private string GetQuestName(string questUid)
        {
            var name = _localization.Get("Quest.Name", questUid, Language.English);
            var words = name.Split(' ');
            var shortName = new StringBuilder();
            for (int i = 0; i < words.Length; i++)
            {
                // Also skips the empty strings Split produces between repeated spaces.
                if(words[i].Length <= 3) continue;

                shortName.Append(words[i]).Append("_");
            }

            // Removes the underscore left after the last kept word.
            if (shortName.Length > 0 && shortName[shortName.Length - 1] == '_')
                shortName.Length = shortName.Length - 1;

            // The cap applies after the trim and counts the underscores between words.
            if (shortName.Length > 20)
                shortName.Length = 20;
            return shortName.ToString().ToLower();
        }

        #endregion

        public void SplashScreenStart() => _analyticsManager.Event("game.quest.steps", GetDictionary("splashscreen.start", string.Empty));
        
        public void OnTutorialEvent(string name)
        {
        }

        public void OnTutorialStep(string step)
        {
        }


        public void OnDublonSubstract(string placement)
        {
            _analyticsManager.Event("ad.coins.spend", GetDictionary("placement", placement));
        }

        public void OnDublonAdd(string placement)
        {
            // Additions without a placement are not reported.
            if(string.IsNullOrEmpty(placement)) return;
            _analyticsManager.Event("ad.coins.get", GetDictionary("placement", placement));
        }


        public void OpenSpecialOffer()
        {
            _analyticsManager.Event("ab.show.windows");
        }

        public void CloseSpecialOffer()
        {
            _analyticsManager.Event("ab.push.close");
        }

        public void ClickOnPurchseInSpecialOffer()
        {
            _analyticsManager.Event("ab.push.purchase");
        }

        public void PlaceButtonSpecialOffer(int place)
        {
            var placeName = place == 0 ? "button_up" : "button_down";
        }

        /// <summary>
        /// Counts each completed video in SAVE_SHOW_VIDEO, then checks the 1, 2 and 5 milestones
        /// against the new total.
        /// </summary>
        public void ShowVideo()
        {
            var count = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            count += 1;
            _dataService.SetInt(SAVE_SHOW_VIDEO, count);
            _dataService.Save();

            ShowVideo(1);
            ShowVideo(2);
            ShowVideo(5);
        }

        /// <summary>
        /// Sends tracking_ad_vast_count_N only when the saved total equals N exactly, so a
        /// milestone fires on the call that reaches it; e.g. on the fifth video the totals for 1
        /// and 2 don't match and only the 5 event fires.
        /// </summary>
        private void ShowVideo(int quantity)
        {
            var nameEvent = "tracking_ad_vast_count_" + quantity;
            
            if(IsAlreadySend(nameEvent)) return;
            
            var count = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            
            if (count == quantity)
            {
                _analyticsManager.Event(nameEvent);
                _lastSendEvents.LastSendEvents.Add(nameEvent);
                SaveEvents();
            }
        }

        public void UpLevel(int level)
        {
            // One event per level number, e.g. "tracking_level_up_7", sent once per profile.
            var nameEvent = "tracking_level_up_" + level;
            if(IsAlreadySend(nameEvent)) return;
            _analyticsManager.Event(nameEvent);
            _lastSendEvents.LastSendEvents.Add(nameEvent);
            SaveEvents();
        }

        public void TutorialEnd()
        {
            _analyticsManager.Event("tracking_tutorial_complete");
        }

        /// <summary>
        /// The first call stores the current time as the start point and sends nothing. Later calls
        /// try 3, then 2, then 1 day; PlayerInGame returns true when its event is sent now or was
        /// sent before, which stops the chain. E.g. a first check at 50 hours with nothing sent:
        /// the 3-day test fails, the 2-day one fires and returns true, so the 1-day test is not
        /// reached on that call.
        /// </summary>
        public void PlayerInGameRetention()
        {
            if(!_dataService.Has(SAVE_TIME_IN_GAME))
            {
                _dataService.SetLong(SAVE_TIME_IN_GAME, DateTime.Now.Ticks);
                _dataService.Save();
            } else
            {
                if (!PlayerInGame(3) && !PlayerInGame(2))
                {
                    PlayerInGame(1);
                }
            }
        }

        private bool PlayerInGame(int days)
        {
            var nameEvent = "tracking_retention_" + days;

            // Returning true for an already-sent event lets the caller stop at the longest
            // threshold already reached.
            if(IsAlreadySend(nameEvent)) return true;
            
            var elapsedTicks = DateTime.Now.Ticks - _dataService.GetLong(SAVE_TIME_IN_GAME);
            // Integer division truncates, e.g. 47 hours 59 minutes gives 47, below the 48 needed
            // for two days.
            var hours = (elapsedTicks / TimeSpan.TicksPerSecond / 60 / 60);
            if (hours >= 24 * days)
            {
                _analyticsManager.Event(nameEvent);
                _lastSendEvents.LastSendEvents.Add(nameEvent);
                SaveEvents();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Coins accumulate across calls and sessions under SAVE_SPENT_COINS until the total
        /// reaches 20, e.g. 15 then 10 gives 25 and fires the event; once it is sent the early
        /// return stops further accumulation.
        /// </summary>
        public void PlayerSpend20Coins(int coins)
        {
            var nameEvent = "tracking_ad_coins_spent_20";
            if(IsAlreadySend(nameEvent)) return;
            var count = 0;
            if(_dataService.Has(SAVE_SPENT_COINS))
                count = _dataService.GetInt(SAVE_SPENT_COINS);
            count += coins;
            _dataService.SetInt(SAVE_SPENT_COINS, count);
            _dataService.Save();

            if (count >= 20)
            {
                _analyticsManager.Event(nameEvent);
                _lastSendEvents.LastSendEvents.Add(nameEvent);
                SaveEvents();
            }
        }

        public void OpenLocation(int count)
        {
            var countDictionary = GetDictionary("anchor.count", count.ToString());
            // As in OnIslandStart the count is nested: {count: {anchor.count: "N"}}.
            _analyticsManager.Event("game.island.anchor.", new Dictionary<string, object>(){{"count", countDictionary}});
        }

        /// <summary>
        /// Increments or creates the pickup counter for this Uid, then sends one event keyed by the
        /// pickable's Uid whose value holds the counter and each entry's Uid with its count, e.g.
        /// {crate: {counter: 2, wood: 3}}. Dictionary.Add throws if two entries share a Uid or an
        /// entry Uid is "counter".
        /// </summary>
        public void GetFloatingItem(IPickable pickable)
        {
            var floatingItem = _floatingItems.Items.Find(x => x.Uid == pickable.Uid);
            if (floatingItem != null)
            {
                floatingItem.Count++;
            }
            else
            {
                floatingItem = new FloatingItem(){Uid = pickable.Uid, Count = 1};
                _floatingItems.Items.Add(floatingItem);
            }

            Dictionary<string, object> value = new Dictionary<string, object>();
            value.Add("counter", floatingItem.Count);
            foreach (var itemEntry in pickable.GetEntries().ToList())
            {
                value.Add(itemEntry.Uid, itemEntry.Count);
            }
            var items = new Dictionary<string, object>();
            items.Add(pickable.Uid, value);
            
            _analyticsManager.Event("game.drop.ocean", items);
            // Saved after sending so the new counter survives restarts.
            SaveItems();
        }

        public void SpawnFloatingItem(string uid)
        {
            _analyticsManager.Event("spawn.drop.ocean", GetDictionary(uid, "1"));
        }


        #region Helpers

        private bool IsAlreadySend(string eventName)
        {
            // Linear search with ordinal string equality over every key sent so far.
            return _lastSendEvents.LastSendEvents.FindIndex(x => x.Equals(eventName)) != -1;
        }
        
        /// <summary>
        /// Single-entry payload; Dictionary.Add throws on a null key.
        /// </summary>
        private Dictionary<string, object> GetDictionary(string key, string value)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(key,value);
            return dict;
        }

        #endregion

        #region Array From DataService

        [Serializable]
        private class LastEvents
        {
            public List<string> LastSendEvents = new List<string>();
        }

        private void SaveEvents()
        {
            _dataService.SetObject(SAVE_EVENTS, _lastSendEvents);
            _dataService.Save();
        }

        /// <summary>
        /// A stored value that deserializes to null falls back to an empty instance, so later Add
        /// calls have a list to work on.
        /// </summary>
        private void LoadEvents()
        {
            if (_dataService.Has(SAVE_EVENTS))
            {
                _lastSendEvents = _dataService.GetObject<LastEvents>(SAVE_EVENTS);
            }

            if (_lastSendEvents == null)
                _lastSendEvents = new LastEvents();
        }


        private void LoadIslands()
        {
            if (_dataService.Has(SAVE_ISLANDS))
            {
                _visitedIslands = _dataService.GetInt(SAVE_ISLANDS);
            }
        }

        private void SaveIslands()
        {
            _dataService.SetInt(SAVE_ISLANDS, _visitedIslands);
            _dataService.Save();
        }

        [Serializable]
        private class FloatingItem
        {
            public string Uid;
            public int Count;
        }

        [Serializable]
        private class FloatingItems
        {
            public List<FloatingItem> Items = new List<FloatingItem>();
        }

        private void SaveItems()
        {
            _dataService.SetObject(SAVE_ITEMS, _floatingItems);
            _dataService.Save();
        }

        /// <summary>
        /// Same null fallback as LoadEvents.
        /// </summary>
        private void LoadItems()
        {
            if (_dataService.Has(SAVE_ITEMS))
            {
                _floatingItems = _dataService.GetObject<FloatingItems>(SAVE_ITEMS);
            }

            if (_floatingItems == null)
                _floatingItems = new FloatingItems();
        }
        #endregion
    }
}
