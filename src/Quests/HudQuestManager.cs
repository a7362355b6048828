/*
 * Tracks up to three started quests for the HUD quest panel. Refresh caches each quest's entry and
 * database definition by uid, fires QuestDone for Finished entries and drops Done entries.
 * Quest-change signals refresh at once while the panel is active in the hierarchy. When it is not,
 * they only set a flag, and the view's activation callback runs the deferred refresh. The
 * constructor subscribes to changes and to level unload, and Initialize takes the started list
 * from QuestManager before the first refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Observer;
using Observer.Interfaces;
using Quests.Enums;
using UnityEngine;
using Zenject;

namespace Quests
{
    public class HudQuestManager : Survival.IHud, Zenject.IInitializable, IPanel
    {
        private readonly Survival.Views.UIHudQuestPanel _view;
        private readonly QuestManager _questManager;
        private readonly QuestsDatabase _db;
        private readonly Quests.Signals.QuestChange _onChange;
        private readonly ObserverManager _observerManager;
        private readonly Quests.Signals.QuestDone _questDone;
        private readonly LoadLevelManager.Signals.UnloadLevel _unLoadLevel;
        private readonly Survival.Controllers.MovementController _movement;
        private readonly TutorialManager _tutorial;
        private readonly Dictionary<string, QuestEntry> _questsEntries = new Dictionary<string, QuestEntry>();
        private bool _listen;
        private List<QuestEntry> _startedQuests = new List<QuestEntry>();
        private readonly IObserver<bool> _useActivity;
        private bool _hasChange;

        private readonly Dictionary<string, Quest> _quests = new Dictionary<string, Quest>();
        private readonly Dictionary<string, Quest> _hiddenQuests = new Dictionary<string, Quest>();
        
        public HudQuestManager(Survival.Views.UIHudQuestPanel view,
            QuestManager questManager,
            QuestsDatabase db,
            Quests.Signals.QuestChange onChange,
            ObserverManager observerManager,
            Quests.Signals.QuestDone questDone,
            Survival.Controllers.MovementController movement,
            TutorialManager tutorial, LoadLevelManager.Signals.UnloadLevel unLoadLevel)
        {
            _view = view;
            _questManager = questManager;
            _db = db;
            _onChange = onChange;
            _observerManager = observerManager;
            _questDone = questDone;
            _unLoadLevel = unLoadLevel;

            _movement = movement;
            _tutorial = tutorial;
            _unLoadLevel.Listen(Dispose);
            _onChange.Listen(OnChange);
            // Shared observer; while it holds true, quest taps on the panel are ignored.
            _useActivity = _observerManager.GetObserver<bool>("UseActivity");
        }

        public string Uid
        {
            get { return "HudQuestManager"; }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Registers the tap and activation callbacks with the view. The flag lets Unlisten skip
        /// the view when Listen was never called.
        /// </summary>
        public void Listen()
        {
            _listen = true;
            _view.Listen(OnQuest, OnActive);
        }

        private void OnActive()
        {
            if (!_hasChange)
            {
                return;
            }

            Refresh();
            _hasChange = false;
        }

        public void Initialize()
        {
            // Keeps whatever list Started returns, so later refreshes read it as it stands then.
            _startedQuests = _questManager.Started;
            Refresh();
        }

        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Runs on level unload and releases both signal subscriptions made in the constructor.
        /// </summary>
        private void Dispose()
        {

            _onChange.Unlisten(OnChange);
            _unLoadLevel.Unlisten(Dispose);
        }

        public void Unlisten()
        {
            if (_listen)
            {
                _view.Unlisten();
                _listen = false;
            }
        }

        private void Refresh()
        {
            try
            {
                // Only the first three started quests are considered. A uid unknown to the
                // database is skipped and not cached, so it is looked up again on the next
                // refresh.
                for (int q = 0, count = Mathf.Min(_startedQuests.Count, 3); q < count; q++)
                {
                    var quest = _startedQuests[q];

                    if (!_questsEntries.ContainsKey(quest.Uid))
                    {
                        Quest dbQuest = _db.Get(quest.Uid);
                        if (dbQuest == null)
                        {
                            continue;
                        }
                        _questsEntries[quest.Uid] = quest;
                        _quests[quest.Uid] = dbQuest;
                    }
                }

                // Uids are collected first and removed after the loop, because removing from a
                // dictionary while enumerating it throws.
                var toRemoveUids = new List<string>();
                var doneQuests = new List<string>();
                foreach (var item in _questsEntries)
                {
                    var quest = item.Value;
                    switch (quest.State)
                    {
                        case QuestState.Done:
                            toRemoveUids.Add(quest.Uid);
                            break;
                        // Finished entries stay cached, so QuestDone fires again on each refresh
                        // until their state changes.
                        case QuestState.Finished:
                            doneQuests.Add(quest.Uid);
                            break;
                    }
                }
                foreach (var itemUid in doneQuests)
                {
                    _questDone.Fire(itemUid);
                }
                foreach (var itemUid in toRemoveUids)
                {
                    _questsEntries.Remove(itemUid);
                    _quests.Remove(itemUid);
                }
            }
            catch (System.NullReferenceException e)
            {
                Debug.LogErrorFormat("[{0}] Refresh| {1}", GetType(), e.Message);
            }
        }

        private void OnChange(string quest)
        {
            if (_view == null)
            {
                Debug.LogErrorFormat("[{0}] OnChange _view = null", GetType());
                return;
            }

            // Unity's overloaded null check also catches a destroyed view object.
            if (_view.gameObject == null)
            {
                Debug.LogErrorFormat("[{0}] OnChange _view.gameObject = null", GetType());
                return;
            }

            // An inactive panel only marks the change; OnActive refreshes once when the view
            // reports activation and then clears the flag.
            if (!_view.gameObject.activeInHierarchy)
            {
                _hasChange = true;
                return;
            }

            Refresh();
        }

        private void OnQuest(string uid)
        {
            if (_useActivity.Value)
            {
                return;
            }
            _view.Shade(uid);
        }
    }
}
