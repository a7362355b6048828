/*
 * Starts event-driven quests when statistics change. A quest whose EventStart names the changed
 * statistic, with an optional ".N" threshold, is picked once its value reaches the threshold. The
 * picked uid is added to a persisted list so it is never picked again. An Awake signal is then
 * fired unless the quest is already complete. The constructor loads the saved list and subscribes,
 * and a level unload unsubscribes both handlers.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Quests.Signals;
using Statistics.Signals;
using UnityEngine;

namespace Quests
{
    public class EventQuestStarter
    {
        private const string SAVE_EVENTS = "save.started.event.quests";

        private readonly StatisticsHappened _statisticsChange;
        private readonly UnloadLevel _unloadLevel;
        private readonly QuestsDatabase _questsDb;
        private readonly QuestSignals _questSignals;
        private readonly IDataService _dataService;
        private readonly QuestManager _questManager;

        private List<Quest> _eventQuest;
        private List<string> _lastStartedQuests;

        public EventQuestStarter(StatisticsHappened statisticsChange, UnloadLevel unloadLevel,
            QuestsDatabase questsDb, QuestSignals questSignals, IDataService dataService,
            QuestManager questManager)
        {
            _statisticsChange = statisticsChange;
            _unloadLevel = unloadLevel;
            _questsDb = questsDb;
            _questSignals = questSignals;
            _dataService = dataService;
            _questManager = questManager;

            _statisticsChange.Listen(OnStatisticsChange);
            _unloadLevel.Listen(Unlisten);
            LoadQuests();
        }

        private void Unlisten()
        {
            _unloadLevel.Unlisten(Unlisten);
            _statisticsChange.Unlisten(OnStatisticsChange);
        }

        private void OnStatisticsChange(string name, int value)
        {
            // Event quests are fetched lazily. If the database returns null, the fetch is tried
            // again on the next change.
            if (_eventQuest == null)
            {
                _eventQuest = _questsDb.GetEventQuests();
            }

            if (_eventQuest == null)
            {
                return;
            }

            var neededQuest = GetNeededQuest(name, value);
            if (neededQuest == null)
            {
                return;
            }
            // The uid is saved before the completion check, so a quest that is already complete is
            // also marked started and is not checked again.
            SaveQuest(neededQuest.Uid);
            if (_questManager.IsComplete(neededQuest.Uid))
            {
                return;
            }

            _questSignals.Awake.Fire(neededQuest.Uid);
        }

        /// <summary>
        /// Returns the first matching quest in list order. Split needs a non-null EventStart.
        /// </summary>
        private Quest GetNeededQuest(string name, int value)
        {
            for (int q = 0; q < _eventQuest.Count; q++)
            {
                var eventParts = _eventQuest[q].EventStart.Split('.');
                int count;
                string statisticName;
                // A final numeric segment is the threshold: "kills.5" means statistic "kills" with
                // a count of 5. "kills" or "a.b" are used whole, with a count of 1.
                if (!int.TryParse(eventParts[eventParts.Length - 1], out count))
                {
                    count = 1;
                    statisticName = _eventQuest[q].EventStart;
                }
                else
                {
                    statisticName = _eventQuest[q].EventStart.Remove(_eventQuest[q].EventStart.LastIndexOf('.'));
                }

                if (name == statisticName && value >= count && !IsAlreadyStart(_eventQuest[q].Uid))
                {
                    return _eventQuest[q];
                }
            }

            return null;
        }

        private bool IsAlreadyStart(string uid)
        {
            return _lastStartedQuests.FindIndex(x => x.Equals(uid)) != -1;
        }

        private void SaveQuest(string uid)
        {
            // The whole list is written and saved on every new start.
            _lastStartedQuests.Add(uid);
            var lastQuests = new LastQuests(_lastStartedQuests);
            _dataService.SetObject(SAVE_EVENTS, lastQuests);
            _dataService.Save();
        }

        /// <summary>
        /// A missing key or a saved object without a list both leave an empty list, so
        /// IsAlreadyStart and SaveQuest never see null.
        /// </summary>
        private void LoadQuests()
        {
            if (_dataService.Has(SAVE_EVENTS))
            {
                var lastQuests = _dataService.GetObject<LastQuests>(SAVE_EVENTS);
                _lastStartedQuests = lastQuests.Quests;
            }

            if (_lastStartedQuests == null)
            {
                _lastStartedQuests = new List<string>();
            }
        }

        [System.Serializable]
        private class LastQuests
        {
            public List<string> Quests;

            public LastQuests(List<string> quests)
            {
                Quests = quests;
            }
        }
    }
}
