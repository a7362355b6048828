/*
 * Runs a fixed chain of five swim quests: when one is done, the next is woken after a four-second
 * delay, and the pending index is kept in the data service so a reload can resume it. Start does
 * nothing before tutorial step 14 or past the end of the chain. Load restarts from the stored
 * index or from the first quest.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using LoadLevelManager.Signals;
using DG.Tweening;
using Quests.Signals;
using InteractableInterface.Signals;

namespace Quests
{
    public class RegionQuestLineManager
    {
        private readonly QuestManager _questManager;
        private readonly TutorialManager _tutorial;
        private readonly QuestSignals _questSignals;
        private readonly IDataService _service;
        private readonly UnloadLevel _unLoadLevel;
        private readonly UpdateInterfaceTree _updateInterfaceTree;

        /// <summary>
        /// Stored chain index: a non-negative value is a quest waiting to wake, -1 means the wake
        /// has fired, and no key means the chain has not started.
        /// </summary>
        private readonly string AWAIT_INDEX = "RegionQuest.Await.Index";
        private Tween _delayCall;

        private List<string> _quests = new List<string>()
        {
            "Quest_Swim_3",
            "Quest_Swim_4",
            "Quest_Swim_5",
            "Quest_Swim_6",
            "Quest_Swim_7"
        };
        /// <summary>
        /// Index the latest Start was asked for; a pending delayed call wakes its quest only while
        /// this still matches.
        /// </summary>
        private int _currentQuest;

        #region Base

        public RegionQuestLineManager(
            QuestManager questManager
            , TutorialManager tutorial
            , QuestSignals questSignals
            , IDataService service
            , UnloadLevel unLoadLevel
            , UpdateInterfaceTree updateInterfaceTree
            )
        {
            _questManager = questManager;
            _questSignals = questSignals;
            _service = service;
            _unLoadLevel = unLoadLevel;
            _updateInterfaceTree = updateInterfaceTree;
            _tutorial = tutorial;

            _questSignals.Done.Listen(OnDone);

            _unLoadLevel.Listen(Dispose);
        }

        #endregion

        private void Start(int index)
        {
            var step = _tutorial.CurrentTutorial();

            if (step < 14)
            {
                return;
            }

            if (index < 0 || index >= _quests.Count)
            {
                return;
            }

            UnityEngine.Debug.Log("*** [RegionQuestLineManager] Start, quest - " + _quests[index] +" ***");

            _updateInterfaceTree.Fire();

            // Saved before the delay, so if the level unloads first, Load finds the index and
            // starts the same quest again.
            _service.SetInt(AWAIT_INDEX, index);

            // DOTween delayed call of four seconds; _delayCall is overwritten without killing an
            // earlier call, whose callback then returns on the index check.
            _delayCall = DOVirtual.DelayedCall(4f, () =>
            {
                if (index != _currentQuest)
                {
                    return;
                }
                _questSignals.Awake.Fire(_quests[index]);
                _service.SetInt(AWAIT_INDEX, -1);
                _delayCall = null;
            });
        }

        private void OnDone(string quest)
        {
            UnityEngine.Debug.Log("*** [RegionQuestLineManager] OnDone, quest - " + quest + " ***");

            // A quest of the line starts the next one; any other quest starts the line until it
            // has begun.
            var index = GetQuestIndex(quest);
            // Done of Quest_Swim_4 gives index 1 and starts index 2, Quest_Swim_5; done of any
            // other quest gives -1 and starts index 0 only while no index is stored. Done of
            // Quest_Swim_7 asks for index 5, which Start rejects.
            if (index != -1 || !_service.Has(AWAIT_INDEX))
            {
                _currentQuest = index + 1;
                Start(_currentQuest);
            }
        }

        /// <summary>
        /// Resumes the quest waiting to start, or begins the line; -1 means its quest is awake.
        /// </summary>
        public void Load()
        {
            _currentQuest = _service.Has(AWAIT_INDEX) ? _service.GetInt(AWAIT_INDEX) : 0;
            Start(_currentQuest);
        }
        
        private int GetQuestIndex(string uid)
        {
            return _quests.FindIndex(u => u.Equals(uid));
        }
        
        /// <summary>
        /// Kills a pending delayed wake so it cannot fire after unload; the Done subscription
        /// stays.
        /// </summary>
        private void Dispose()
        {
            if(_delayCall != null)
            {
                _delayCall.Kill();
            }
            
            _unLoadLevel.Unlisten(Dispose);
        }
    }
}
