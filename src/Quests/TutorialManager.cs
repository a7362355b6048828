/*
 * Drives the tutorial as an ordered list of quest uids, starting one quest at a time and advancing
 * when the quest manager reports a listed quest done. The position to resume is stored as an int
 * under AWAIT_INDEX, where -1 means the pending quest already awoke and -2 means the list ran out.
 * The done flag lives in TutorialJson and is mirrored into an observable. Load resumes a session
 * after construction, and each Start schedules the real quest awake after a delay that a newer
 * Start cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Quests.Signals;
using Save.Models;
using Survival.Models;
using UnityEngine;
using Zenject;

namespace Quests
{
    public class TutorialManager
    {
        public static string AWAIT_INDEX;
        
        private readonly QuestManager _questManager;
        private readonly QuestSignals _questSignals;
        private readonly Statistics.StatisticsManager _statisticsManager;
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _service;
        private readonly LoadLevelManager.Signals.UnloadLevel _unLoadLevel;
        private readonly Survival.Signals.TutorialDone _tutorialDone;
        private readonly Survival.Signals.TutorialQuestStart _tutorialQuestStart;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateInterfaceTree;
        private readonly Dialogs.Signals.DialogSignals _dialogSignals;
        private readonly Survival.Controllers.PlayerManager _playerManager;
        private readonly Survival.GlobalMap.AvailablePlacesManager _availablePlacesManager;
        private readonly Survival.GlobalMap.Data.IslandsSystem _islandsSystem;

        public string EndTutorialQuestName => "Quest13";
        
        private DG.Tweening.Tween _delayCall;

        /// <summary>
        /// Starts as a single space so it never equals a real uid, which makes the first awake
        /// always fire TutorialQuestStart; later re-awakes of the same quest do not fire it again.
        /// </summary>
        private string _lastQuestStarted = " ";

        private readonly List<string> _tutorialQuests1 = new List<string>
        {
            "Quest00",
            "Quest1",
            "Quest2.0",
            "Quest2",
            "Quest5.0",
            "Quest5",
            "Quest8.0",
            "Quest13",
            "Quest14.0",
            "Quest14",
        };

        private readonly List<string> _tutorialQuests2 = new List<string>
        {
            "Tutorial01", //pickup item Create item
            "Tutorial39", //Eat
            "Tutorial40", // drink
            "Tutorial33", // kill shark, look - watter shark

            ////island
            "Tutorial35_NewIsland", //new island find the box -> রাফটে যাও
            "Tutorial36_IslandZombie", //kill zombie -> 
            "Tutorial37_FindBoxes", //find box -> go to raft
            "Tutorial38_ReturnToRaft", //go to raft or die -> 
            
            
            "Tutorial41", //rem eat and drink
            "Tutorial42",// harpoon zombie -> go to the 
               
            "Tutorial08", // build harpoon
            "Tutorial43_Radar", //make item radar
            "Tutorial44_Research", // research label tree
            "Tutorial45_Swim", //swim to little island        
            
            "Tutorial11", // make box
            "Tutorial12", // box very timber
            "Tutorial13", // box timber
            "Tutorial14", // box short timber
            "Tutorial15", // box metal
            "Tutorial16", // box little timber
            "Tutorial17", // box big timber
            "Tutorial18", // box monster
            "Tutorial20", // find the box
            "Tutorial21", // birds
            "Tutorial22", // open the box

            "Tutorial23", // shark_talk_intro

            "Tutorial27", // rain  
            "Tutorial29",  // storm
            "Tutorial30",  // storm - repeat item

            "Tutorial32", // look - box // BAGS

        };

        private readonly List<string> _tutorialQuests;

        private readonly int _endTutorialQuestIndex;
        
        private TutorialJson _tutorialJson;
        private Observer.Models.Observable<bool> _tutorialDoneObs;
        private Observer.Models.Observable<int> _tutorialIndex;
        private int _currentQuest;

        public TutorialManager(
            QuestManager questManager, 
            QuestSignals questSignals,
            Statistics.StatisticsManager statisticsManager,
            Acme.Cloud.DataService.Interfaces.IDataService service,
            Survival.Signals.TutorialStepDone stepDone,
            LoadLevelManager.Signals.UnloadLevel unLoadLevel,
            Acme.AbTest.AbTestManager abTestManager,
            Survival.Signals.TutorialDone tutorialDone,
            InteractableInterface.Signals.UpdateInterfaceTree updateInterfaceTree,
            Observer.ObserverManager observerManager,
            Dialogs.Signals.DialogSignals dialogSignals,
            Survival.Signals.TutorialQuestStart tutorialQuestStart,
            Adrvertise.AnalyticsRaft analyticsRaft,
            Settings settings,
            Survival.Controllers.PlayerManager playerManager
            , Survival.GlobalMap.AvailablePlacesManager availablePlacesManager
            , Survival.GlobalMap.Data.IslandsSystem islandsSystem
            )
        {
            _questManager = questManager;
            _questSignals = questSignals;
            _statisticsManager = statisticsManager;
            _service = service;
            _unLoadLevel = unLoadLevel;
            _tutorialDone = tutorialDone;
            _tutorialQuestStart = tutorialQuestStart;
            _analyticsRaft = analyticsRaft;
            _updateInterfaceTree = updateInterfaceTree;
            _dialogSignals = dialogSignals;
            _playerManager = playerManager;
            this._availablePlacesManager = availablePlacesManager;
            _islandsSystem = islandsSystem;

            AWAIT_INDEX = SettingsPrefs.GetKey("AwaitIndex");
            
            _questSignals.Done.Listen(OnDone);
            stepDone.Listen(OnStepDone);
            _unLoadLevel.Listen(Dispose);
            _tutorialDoneObs = observerManager.GetObserver<bool>("TutorialDone");
            _tutorialIndex = observerManager.GetObserver<int>("TutorialIndex");

            // The second list is used only when the test is active and the player is in a non-zero
            // group; otherwise the first list is used.
            _tutorialQuests = abTestManager.IsActive && abTestManager.Group != 0 ? _tutorialQuests2 : _tutorialQuests1;

            // One past the position of EndTutorialQuestName. With the first list, FindIndex
            // returns 7 for Quest13, so this is 8 and CheckTutorialEnd marks the tutorial done
            // once quest 8 (Quest14.0) is current.
            _endTutorialQuestIndex = _tutorialQuests.FindIndex(t => t == EndTutorialQuestName) + 1;

            Initialize();
        }

        private void Initialize()
        {
            // With no saved record, an empty one (not done) is written at once and the observable
            // is left untouched. A saved record pushes its flag into the observable.
            _tutorialJson = _service.GetObject<TutorialJson>("Tutorial.Data");
            if (_tutorialJson == null)
            {
                _tutorialJson = new TutorialJson();
                Save();
            }
            else
            {
                _tutorialDoneObs.SetValue(_tutorialJson.IsTutorialDone);
            }

            CheckTutorialEnd();
        }

        public TutorialJson GetJson() => _tutorialJson;

        /// <summary>
        /// Writes the flag, the observable and storage together so they stay in step. TutorialDone
        /// fires only when done is true, and it fires again on every such call.
        /// </summary>
        private void SetDone(bool done)
        {
            Debug.Log($"!!! Set Tutor Done");
            _tutorialJson.IsTutorialDone = done;
            _tutorialDoneObs.SetValue(done);
            Save();

            if (done)
            {
                _tutorialDone.Fire();
            }
        }

        private void Save()
        {
            _service.SetObject("Tutorial.Data", _tutorialJson);
        }

        /// <summary>
        /// On a fresh profile Load starts nothing, so the first quest waits for the player to
        /// finish the Look step while still at index 0.
        /// </summary>
        private void OnStepDone(string step)
        {
            if (step == "Look" && _currentQuest == 0)
            {
                Debug.Log("Start quest from OnStepDone " + _currentQuest);
                Start(_currentQuest);
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored, which is how the past-the-end values from Load (Count
        /// + 1) leave nothing running.
        /// </summary>
        private void Start(int index)
        {
            if (index < 0 || index >= _tutorialQuests.Count) return;

            _tutorialIndex.SetValue(index);
            var quest = _tutorialQuests[index];
            Debug.Log($"*** [TutorialManager] Start, index - {index}.{quest} ***\n");
            _updateInterfaceTree.Fire();
            CheckTutorialEnd();
            
            // Stored before the delay so that a reload during the wait resumes this quest; the
            // callback later resets it to -1.
            _service.SetInt(AWAIT_INDEX, index);
            
            _dialogSignals.Start.Fire($"StartQuest.{quest}");
            
            // A quest flagged quiet shortens the wait for the quest after it to 0.1 s instead of 4
            // s. Index 0 has no predecessor and always waits 4 s.
            var quiet = index > 0 && _questManager.GetQuiet(_tutorialQuests[index - 1]);

            var delay = quiet ? 0.1f : 4.0f;

            // Kills any pending awake without completing it, so only the latest Start can awake a
            // quest.
            _delayCall?.Kill(false);
            _delayCall = DG.Tweening.DOVirtual.DelayedCall(delay, () =>
            {
                if (index < _currentQuest) return;

                // Reaching here means the quest awakes, so there is no pending index to resume (a
                // quest done at once stores the next one's from its Start).
                _service.SetInt(AWAIT_INDEX, -1);
                _delayCall = null;
                _questSignals.Awake.Fire(quest);

                if (_lastQuestStarted != quest)
                {
                    _tutorialQuestStart.Fire(quest);
                    _lastQuestStarted = quest;
                }
            }, false);
        }

        private void CheckTutorialEnd()
        {
            // Uses >= so any index past the end, such as Count + 1, also counts as finished.
            if (_currentQuest >= _endTutorialQuestIndex)
            {
                SetDone(true);
            }
        }

        private void OnDone(string quest)
        {
            Debug.Log($"*** [TutorialManager] OnDone, quest - {quest} ***");
            if (quest == "Tutorial43_Radar")
            {
                _analyticsRaft.TutorialEnd();
            }

            // Quests outside the active list are ignored, so they never move the tutorial forward.
            if (_tutorialQuests.Contains(quest))
            {
                // Advances by one position instead of using the finished quest's own index,
                // treating the finished quest as the current one.
                _currentQuest++;

                if (_currentQuest < _tutorialQuests.Count)
                {
                    Start(_currentQuest);
                }
                else
                {
                    // Nothing more starts after the last quest; -2 tells a later Load that the
                    // list was exhausted.
                    _service.SetInt(AWAIT_INDEX, -2);
                }
            }
        }

        /// <summary>
        /// Chooses where to resume in this order: nothing on a first launch, then the saved pending
        /// index, then the first started quest, then the -2 and -1 end markers.
        /// </summary>
        public void Load()
        {
            D.Plain("*** [TutorialManager] Load ***").Red.Log();
            var started = _questManager.Started;
            var gameLaunch = _statisticsManager.Get("player.gameLaunch");
            var awaitIndex = _service.Has(AWAIT_INDEX);
            
            // No started quests, no stored index and zero launches mark a new profile, whose first
            // quest is started from OnStepDone instead.
            if (started.Count == 0 && !awaitIndex && gameLaunch == 0)
            {
                return;
            }
            // No quest state but a launch count, here or in the global statistics, restarts the
            // tutorial from the first quest.
            if (started.Count == 0 && !awaitIndex)
            {
                if (gameLaunch > 0 || _statisticsManager.GetGlobalEntry("player.gameLaunch") != null)
                {
                    _currentQuest = 0;
                    Start(_currentQuest);
                    return;
                }
            }
            
            var index = _service.GetInt(AWAIT_INDEX);
            // Example: a saved index of 3 means Start(3) ran but the reload came before its
            // delayed awake, so quest 3 is started again.
            if (index != -1 && index != -2)
            {
                _currentQuest = index;
                Start(_currentQuest);
                return;
            }

            // Only the first started quest is examined, since every branch in the body returns.
            foreach (var questEntry in started)
            {
                var questName = questEntry.Uid;
                var questNumber = _tutorialQuests.FindIndex(f => f == questName);
                if (questNumber != -1)
                {
                    _currentQuest = questNumber;
                    Start(_currentQuest);
                    return;
                }

                // An event quest is just awoken again and leaves _currentQuest unchanged.
                if (_questManager.IsEventQuest(questName))
                {
                    _questSignals.Awake.Fire(questName);
                    return;
                }

                // Any other started quest is force-finished. The tutorial then resumes from the
                // first quest if it is not done, or from the end index if it is.
                _questManager.ForceDone(questName);

                if (!_tutorialJson.IsTutorialDone)
                {
                    _currentQuest = 0;
                    Start(_currentQuest);
                    return;
                }

                _currentQuest = _endTutorialQuestIndex;
                Start(_currentQuest);
                return;
            }

            // Sets the done flag and moves past the list; Start then ignores the out-of-range
            // index.
            if (index == -2)
            {
                SetDone(true);
                _currentQuest = _tutorialQuests.Count + 1;
                Start(_currentQuest);
                return;
            }

            Debug.Log("** " + index);
            // By this point the index can only be -1, because every other value returned earlier.
            if (index == -1)
            {
                SetDone(true);
                index = _tutorialQuests.Count + 1;
            }

            _currentQuest = index;
            Debug.Log("** " + index);
            Start(_currentQuest);
        }

        /// <summary>Tutorial quests numbers in queue from 0 to ~31</summary>
        public int CurrentTutorial()
        {
            return _currentQuest >= 0 ? _currentQuest : _tutorialQuests.Count + 1;
        }

        public int GetTutorialNumber(string uid)
        {
            return _tutorialQuests.FindIndex(u => u.Equals(uid));
        }

        /// <summary>
        /// Clamps the position into the list so callers get a real uid: the first quest below zero
        /// and the last one past the end.
        /// </summary>
        public string CurrentTutorialName()
        {
            if (_tutorialQuests == null || _tutorialQuests.IsEmpty()) return string.Empty;
            
            if (_currentQuest < 0)
            {
                return _tutorialQuests[0];
            }

            if (_currentQuest >= _tutorialQuests.Count)
            {
                return _tutorialQuests[_tutorialQuests.Count - 1];
            }

            return _tutorialQuests[_currentQuest];
        }

        /// <summary>
        /// Runs on level unload. It cancels a pending awake so it cannot fire afterward and stops
        /// listening for further unloads.
        /// </summary>
        private void Dispose()
        {
            _delayCall?.Kill(false);
            _unLoadLevel.Unlisten(Dispose);
        }

        public bool TutorDone()
        {
            return _tutorialJson != null && _tutorialJson.IsTutorialDone;
        }
        
        
        public bool IsTutorialIIsland()
        {
            return false;
        }

        public class Settings
        {
            public string StartQuest;

            public Settings(string start)
            {
                StartQuest = start;
            }
        }
    }
}
