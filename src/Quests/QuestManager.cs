/*
 * Tracks started quests against their database templates, measuring each condition either as a
 * statistic's change from a baseline taken at start or as a live inventory, region or build count.
 * Quest signals drive the life cycle: Awake builds an entry and listens to its statistic keys,
 * statistic and inventory changes re-evaluate every unfinished entry and finish the complete ones,
 * and Done removes the entry. Awake and Done save the entry list under one data service key, and
 * Load rebuilds it against the current templates. QuestStarter mirrors entries into the quest
 * window and HUD, and its done callback grants experience and shows rewards.
 */
using Acme.Analytics;
using Acme.AbTest;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using LoadLevelManager.Signals;
using Adrvertise;
using Assets.Scripts.Quests;
using Construct.Controllers;
using Containers.Controllers;
using InteractableTutorial.Signals;
using InteractionObjects;
using JetBrains.Annotations;
using Observer;
using Observer.Models;
using Quests.Enums;
using Quests.Signals;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.GlobalMap;
using Survival.Signals;
using Survival.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;
using Survival.Views.PrimitiveView.Models;

namespace Quests
{
    public class QuestManager
    {
        /// <summary>
        /// Data service key holding the saved QuestsJson; Save writes or deletes it and Load reads
        /// it.
        /// </summary>
        private const string QuestProgressEntry = "Quests.Progress";
        /// <summary>
        /// Live started entries in start order; Done and ForceDone remove them, while Finish only
        /// changes their state. GetQuestProgress prunes duplicate uids if they appear.
        /// </summary>
        private readonly List<QuestEntry> _quests = new List<QuestEntry>();
        /// <summary>
        /// Replaced in the constructor by the observer ObserverManager returns for the same key;
        /// Awake writes the uid of the quest just woken into it.
        /// </summary>
        private Observable<string> _observableQuestStartUid = new Observable<string>("QuestStartUid", true);

        private string _questDoneTxt;
        /// <summary>
        /// Template of the quest last woken; stays null until the first Awake, and
        /// InteractionObjectsEnable does nothing while it is null.
        /// </summary>
        private Quest _currentQuest;
        /// <summary>
        /// Set from PlayerOnIsland; decides whether enabling interaction objects also points the
        /// navigator at the nearest one.
        /// </summary>
        private bool _onIsland;

        private readonly QuestsDatabase _db;
        private readonly StatisticsManager _statistic;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly QuestSignals _signals;
        private readonly AddItem _addItem;
        private readonly IDataService _service;
        private readonly AnalyticsManager _analitics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly AddExpirience _addExpirience;
        private readonly ScreenMessage _screenMessage;
        private readonly LocalizationManager _localization;
        private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
        private readonly RegisterTutorialStep _registerInteractable;
        private readonly UnregisterTutorialStep _unregisterInteractable;
        private readonly Things.Models.Items _itemsDb;
        private readonly StackContainer _stackContainer;
        private readonly UnloadLevel _unLoadLevel;
        private readonly AbTestManager _abTest;
        private readonly Navigator _navigator;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly InteractionObjectsInstaller.InteractionEnable _interactionEnable;
        private readonly AvailablePlacesManager _mapManager;
        private readonly Builder _builder;
        private readonly QuestStarter _questStarter;

        #region BASE

        /// <summary>
        /// Stores the dependencies and subscribes at once, so quest, statistic and inventory
        /// signals are handled from construction on; saved entries are restored only when Load is
        /// called.
        /// </summary>
        public QuestManager(
            QuestsDatabase db,

            StatisticsManager statistic
            , StatisticEvent onProgress
            , StatisticsAdd statisticAdd

            , QuestSignals signals
            , AddItem addItem
            , IDataService service
            , AnalyticsManager analitics
            , AnalyticsRaft analyticsRaft
            , AddExpirience addExpirience
            , ScreenMessage screenMessage     
            , LocalizationManager localization
            , LocalizationSignal.OnLanguageChanged onLanguageChanged
            , ObserverManager observerManager
            , RegisterTutorialStep registerInteractable
            , UnregisterTutorialStep unregisterInteractable
            , Things.Models.Items itemsDB
            , StackContainer stackContainer
            , UnloadLevel unLoadLevel
            , AvailablePlacesManager mapManager
            , Builder builder
            , InteractionObjectsInstaller.InteractionEnable interactionEnable
            , QuestStarter questStarter
            , AbTestManager abTest
            , Navigator navigator
            , PlayerOnIsland playerOnIsland
            )
        {
            _db = db;
            _signals = signals;
            _addItem = addItem;
            _service = service;
            _analitics = analitics;
            _analyticsRaft = analyticsRaft;
            _addExpirience = addExpirience;
            _screenMessage = screenMessage;
            _localization = localization;
            _onLanguageChanged = onLanguageChanged;
            _registerInteractable = registerInteractable;
            _unregisterInteractable = unregisterInteractable;
            _itemsDb = itemsDB;
            _stackContainer = stackContainer;
            _unLoadLevel = unLoadLevel;
            _abTest = abTest;
            _navigator = navigator;
            _playerOnIsland = playerOnIsland;
            _interactionEnable = interactionEnable;
            _mapManager = mapManager;
            _statistic = statistic;
            _statisticsAdd = statisticAdd;
            _builder = builder;
            _questStarter = questStarter;

            // Every stack container change re-checks completion, which covers inventory conditions
            // that raise no statistic event.
            _stackContainer.Listen(Refresh);
            onProgress.Listen(OnProgress);

            _signals.Awake.Listen(Awake);
            _signals.Start.Listen(Start);
            _signals.Finish.Listen(Finish);
            _signals.Done.Listen(Done);

            _questStarter.Listen(OnDone);
            _playerOnIsland.Listen(OnPlayerOnIsland);


            // Takes the observer ObserverManager holds for this key, the same key QuestStarter
            // reads to decide whether the HUD button shows.
            _observableQuestStartUid = observerManager.GetObserver<string>("QuestStartUid");

            _onLanguageChanged.Listen(SetQuestTxt);

            _unLoadLevel.Listen(Dispose);

            // Loads the done caption now so it is set before any language change arrives.
            SetQuestTxt();
        }

        /// <summary>
        /// Returns the live list itself, so a caller that modifies it changes what this manager
        /// tracks and saves.
        /// </summary>
        public List<QuestEntry> Started
        {
            get
            {
                return _quests;
            }
        }

        /// <summary>
        /// False when no template has this uid.
        /// </summary>
        public bool GetQuiet(string nameQuest)
        {
            var quest = _db.Get(nameQuest);
            return quest != null && quest.Quiet;
        }

        /// <summary>
        /// Event quests are templates with a non-empty EventStart; Awake wakes them again even
        /// while an entry with their uid exists.
        /// </summary>
        public bool IsEventQuest(string nameQuest)
        {
            var quest = _db.GetEventQuests().Find(q => q.Uid == nameQuest);

            return quest != null;
        }

        #endregion

        #region Progress

        /// <summary>
        /// Runs a full completion pass; OnProgress ignores its key and entry arguments.
        /// </summary>
        private void Refresh()
        {
            OnProgress(string.Empty, null);
        }

        private void SetQuestTxt()
        {
            _questDoneTxt = _localization.Get("QuestDone", "Name");
        }

        /// <summary>
        /// Called for each statistic event and by Refresh. Complete entries stop listening to their
        /// condition keys, and their Finish calls wait until the loop ends, so the Change signal
        /// Finish fires runs after the enumeration of _quests is over.
        /// </summary>
        private void OnProgress(string key, StatisticEntry entry)
        {
            var ready = new List<string>();

            foreach (var quest in _quests)
            {
                // Finished entries are skipped so each is finished once; they stay in the list
                // until Done.
                if (quest.State == QuestState.Finished || !IsComplete(quest))
                {
                    continue;
                }

                foreach (var condition in quest.Conditions)
                {
                    _statistic.Unlisten(condition.Key);
                }

                ready.Add(quest.Uid);
            }

            foreach (var uid in ready)
            {
                Finish(uid);
            }
        }

        /// <summary>
        /// False for a uid that has no started entry.
        /// </summary>
        public bool IsComplete(string questUid)
        {
            var quest = _quests.Find(x => x.Uid == questUid);

            if (quest == null)
            {
                return false;
            }

            return IsComplete(quest);
        }

        /// <summary>
        /// Returns the current progress of one condition. Statistic conditions give the statistic
        /// value minus the baseline passed as actual: a counter at 12 with a baseline of 10 yields
        /// 2. Inventory conditions ignore actual and count live state chosen by the key.
        /// </summary>
        private double ConditionValue(QuestConditionEntry condition, double actual)
        {
            if (!condition.InInventory)
            {
                var entry = _statistic.GetLocalEntry(condition.Key);
                return entry[condition.ValueKey] - actual;
            }

            var amount = 0;

            // For keys containing Radar.Take the last dot segment is a region number, and the
            // result counts open regions equal to it, so Radar.Take.3 counts regions equal to 3;
            // int.Parse throws if that segment is not an integer.
            if (condition.Key.Contains("Radar.Take"))
            {
                var scan = int.Parse(condition.Key.Split('.').Last());
                amount = _mapManager.Places.GetOpenRegions().Count(x => x == scan);
            }
            else if (condition.Key.Contains("craft.item"))
            {
                // Build conditions are all or nothing: 1 once the item named by the last segment
                // is built, otherwise 0.
                var itemKey = condition.Key.Split('.').Last();
                amount = _builder.IsItemAlreadyBuilded(itemKey) ? 1 : 0;
            }
            else
            {
                // Any other inventory key counts stacked things whose type is the last dot
                // segment.
                var thing = condition.Key.Split('.').Last();
                amount = _stackContainer.Count(new ThingType(thing));
            }

            return amount;
        }

        /// <summary>
        /// A condition holds once its progress reaches the template's target Value; with a target
        /// of 5, progress 5 holds and 4.9 does not.
        /// </summary>
        private bool IsComplete(QuestConditionEntry condition, double actual)
        {
            return ConditionValue(condition, actual) >= condition.Value;
        }

        /// <summary>
        /// Checks each template condition against the baseline stored in the entry and writes the
        /// current progress into the entry's Count. A missing template counts as complete, so
        /// entries loaded for removed quests finish on the next pass. Template conditions the entry
        /// does not track are skipped.
        /// </summary>
        private bool IsComplete([NotNull] QuestEntry instance)
        {
            var template = _db.Get(instance.Uid);
            if (template == null)
            {
                return true;
            }

            var complete = true;

            foreach (var condition in template.Conditions)
            {
                var entry = instance.Conditions.Find(f => f.Key == condition.Key);

                if (entry == null)
                {
                    continue;
                }

                // Steps are one-based: the condition at index 0 is step 1, because Awake sends
                // step 0 when the quest starts.
                var index = instance.Conditions.FindIndex(f => f.Key == condition.Key);
                var result = IsComplete(condition, entry.Value);

                if (result)
                {
                    if (!template.Quiet)
                    {
                        // FinishStep is sent on each pass where the condition holds, while
                        // SendQuestStep sends each step only once.
                        _analyticsRaft.FinishStep(instance.Uid, index + 1);
                        SendQuestStep(template, index + 1);
                    }

                    // A met base step completes the quest at once, returning before later
                    // conditions, the Count updates and the RefreshQuest call below.
                    if (condition.IsBaseStep)
                    {
                        return true;
                    }
                }
                else
                {
                    complete = false;
                }

                // Count keeps the current progress next to the baseline held in Value.
                entry.Count = ConditionValue(condition, entry.Value);
            }

            // Pushes the updated progress to the quest window and the HUD button.
            _questStarter.RefreshQuest(instance);

            return complete;
        }
        #endregion

        #region Quests
        /// <summary>
        /// Keys of the form uid.step, such as Quest_A.2; nothing here clears them, so each step
        /// signal fires at most once per manager.
        /// </summary>
        private readonly List<string> _completedConditions = new List<string>();
        private void SendQuestStep(Quest quest, int index)
        {
            var key = quest.Uid + "." + index;
            if (!_completedConditions.Contains(key))
            {
                Debug.Log("Quest Step Start " + key);
                _signals.QuestStepStart.Fire(quest.Uid, index);
                _completedConditions.Add(key);
            }
        }
        /// <summary>
        /// Wakes a quest from its template. Every wake enables the quest's interaction objects,
        /// sends step 0 and publishes the uid. A non-event quest that already has an entry is only
        /// shown in the window again; otherwise a new entry is built, its statistic baselines are
        /// captured, tutorial steps are registered, and it is evaluated and saved at once.
        /// </summary>
        private void Awake(string uid)
        {
            var template = _db.Get(uid);
            _currentQuest = template;

            InteractionObjectsEnable();
            SendQuestStep(template, 0);

            _observableQuestStartUid.SetValue(uid);

            // Returning here keeps the saved baselines of a resumed quest instead of resetting its
            // progress.
            if (!IsEventQuest(uid) && Has(uid))
            {
                var started = _quests.Find(x => x.Uid == uid);

                if (!template.Quiet)
                {
                    _questStarter.AddQuestToWindow(started);
                }

                return;
            }

            var instance = new QuestEntry(template);
            var stepsToSave = new List<SelectSteps>();

            // InteractableSelect is read with the same index as Conditions, so it needs at least
            // as many entries.
            for (var i = 0; i < template.Conditions.Count; i++)
            {
                var condition = template.Conditions[i];
                stepsToSave.Add(template.InteractableSelect[i]);

                // Inventory conditions need no baseline or listener, and one already met at start
                // drops its tutorial step.
                if (condition.InInventory)
                {
                    if (IsComplete(condition, 0D))
                    {
                        stepsToSave.RemoveAt(stepsToSave.Count - 1);
                    }

                    continue;
                }

                var entry = _statistic.GetLocalEntry(condition.Key);

                // For ValueKey Last the baseline stays as QuestEntry built it; other keys count
                // from the statistic's current value, or from 0 when it has no entry.
                if (condition.ValueKey != ValueKeyEnum.Last)
                {
                    instance.Conditions[i].Value = entry != null ? entry[condition.ValueKey] : 0D;
                }

                _statistic.Listen(condition.Key);
            }

            _registerInteractable.Fire(template.Uid, stepsToSave);

            // An event quest woken again while its entry exists gets no second entry, though its
            // tutorial steps are registered again.
            if (_quests.Find(q => q.Uid == instance.Uid) == null)
                _quests.Add(instance);

            if (!template.Quiet)
            {
                _questStarter.AddQuestToWindow(instance);
            }

            _signals.Change.Fire(uid);

            // A quest with no conditions is finished right away through the Finish signal.
            if (template.Conditions.Count == 0)
            {
                _signals.Finish.Fire(uid);
            }

            // Evaluates the new entry at once, so conditions already met finish it without waiting
            // for a statistic event.
            Refresh();

            Save();

            if (!template.Quiet)
            {
                _analyticsRaft.StartQuest(template.Uid);
            }
        }
        /// <summary>
        /// Public so the current quest's interaction objects can be enabled again; does nothing
        /// before the first Awake or when the template has no list.
        /// </summary>
        public void InteractionObjectsEnable()
        {
            if (_currentQuest == null)
            {
                return;
            }
            if (_currentQuest.InteractionObjects == null)
            {
                return;
            }

            for (var i = 0; i < _currentQuest.InteractionObjects.Count; i++)
            {
                _interactionEnable.Fire(_currentQuest.InteractionObjects[i]);
            }

            if (_onIsland)
            {
                _navigator.ShowNearInteractionObject();
            }
        }

        /// <summary>
        /// Only the flag is stored.
        /// </summary>
        private void OnPlayerOnIsland(bool onIsland, Survival.Islands.Data.Index index)
        {
            _onIsland = onIsland;
        }

        /// <summary>
        /// Marks a started entry as in progress and announces the change; unknown uids are ignored.
        /// </summary>
        private void Start(string quest)
        {
            Debug.LogError("*** [QuestManager] Start, quest - " + quest + " ***");
            var instance = Get(quest);

            if (instance == null)
            {
                return;
            }

            instance.State = QuestState.Start;

            _signals.Change.Fire(quest);
        }

        /// <summary>
        /// Marks the entry Finished but leaves it in the list for Done to remove, clears the
        /// registered tutorial steps and adds 1 to the statistic quest.end.&lt;uid&gt;. The state
        /// changes before the signals fire, so any progress pass they cause skips this entry.
        /// </summary>
        private void Finish(string quest)
        {
            var instance = Get(quest);

            if (instance == null)
            {
                return;
            }

            instance.State = QuestState.Finished;

            Debug.Log("[QuestManager] Finish");
            _unregisterInteractable.Fire();
            _signals.Change.Fire(quest);
            _statisticsAdd.Fire("quest.end." + quest, 1);
        }

        /// <summary>
        /// Removes the entry, marks it done in the window for non-quiet templates and saves, so
        /// Load no longer restores it. Entries whose template is gone are still removed.
        /// </summary>
        private void Done(string uid)
        {
            Debug.Log("quest done");

            var instance = Get(uid);
            if (instance == null)
            {
                return;
            }

            instance.State = QuestState.Done;
            _quests.Remove(instance);

            var template = _db.Get(instance.Uid);

            if (template != null && !template.Quiet)
            {
                _questStarter.DoneQuest(instance);
            }

            _signals.Change.Fire(uid);

            Save();

            if (template != null && !template.Quiet)
            {
                _analyticsRaft.FinishQuest(template.Uid);
            }
        }

        /// <summary>
        /// Callback from QuestStarter when the quest window reports a quest done. Every quest
        /// grants its experience; only non-quiet ones show the splash, built from each reward's
        /// item icon and a caption such as +3 followed by the localized item name.
        /// </summary>
        private void OnDone(Quest quest)
        {
            _addExpirience.Fire(quest.Exp);

            if (!quest.Quiet)
            {
                var rewards = new List<SplashSub>();
                foreach (var reward in quest.Rewards)
                {
                    var item = _itemsDb.Get(reward.Thing);

                    rewards.Add(new SplashSub(item.Icon, string.Format("+{0} {1}", reward.Amount, _localization.Get(reward.Thing.Uid, "Name")), item.BackgroundIcon));
                }

                _screenMessage.Fire(new ItemAdd(quest.Icon, _questDoneTxt, rewards.ToArray()));
            }
        }

        #endregion
        #region Public

        /// <summary>
        /// Like Done, but without the window update or analytics.
        /// </summary>
        public void ForceDone(string uid)
        {
            var instance = Get(uid);
            if (instance == null)
            {
                return;
            }

            instance.State = QuestState.Done;
            _quests.Remove(instance);

            _signals.Change.Fire(uid);

            Save();
        }

        private bool Has(string uid)
        {
            return _quests.Any(f => f.Uid == uid);
        }

        /// <summary>
        /// Rebuilds entries from saved progress and listens to their condition keys again. Entries
        /// are appended, so a second call adds duplicates, which GetQuestProgress later prunes.
        /// With no saved key nothing happens.
        /// </summary>
        public void Load()
        {
            if (_service.Has(QuestProgressEntry))
            {
                var data = _service.GetObject<QuestsJson>(QuestProgressEntry);

                foreach (var entry in data.Quests)
                {
                    var questDB = _db.Get(entry.U);
                    QuestEntry quest;
                    var io = entry.InIt;
                    var type = entry.Qt;

                    if (questDB != null)
                    {
                        var conditions = GetActualCondition(questDB, entry);

                        // An entry whose template exists but whose saved type or
                        // interaction-object array is missing is dropped.
                        if (type == null || io == null)
                        {
                            continue;
                        }

                        quest = new QuestEntry(entry.U, entry.T, entry.S, conditions, type.ToList(), io.ToList(), entry.Is, entry.Ic);
                    }
                    else
                    {
                        // With its template gone an entry keeps only uid, time, state and display
                        // data, and IsComplete treats it as complete on the next pass.
                        quest = new QuestEntry(entry.U, entry.T, entry.S, new List<ConditionEntry>(), new List<QuestType>(), new List<string>(), entry.Is, entry.Ic);
                    }

                    _quests.Add(quest);

                    foreach (var condition in quest.Conditions)
                    {
                        _statistic.Listen(condition.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Builds conditions from the current template in template order, so conditions removed
        /// from the template since saving are dropped and new ones get a fresh baseline. Saved
        /// baseline, icon and analysed flag are matched by key.
        /// </summary>
        private List<ConditionEntry> GetActualCondition(Quest questDB, JsonQuestEntry questLoaded)
        {
            var list = new List<ConditionEntry>();

            foreach (var condition in questDB.Conditions)
            {
                list.Add(new ConditionEntry(condition.Key, condition.KeyIcon));
            }

            var items = questLoaded.I.ToList();

            var j = 0;
            foreach (var cond in list)
            {
                // j walks questDB.Conditions in step with list, which was built from it.
                var dbCondition = questDB.Conditions[j];

                var saved = items.FindIndex(f => f.K == cond.Key);

                if (saved != -1)
                {
                    cond.Icon = items[saved].I;
                    cond.Value = items[saved].V;
                    cond.IsAnalized = items[saved].A;
                }
                else
                {
                    // An unsaved condition gets the same baseline Awake would capture now.
                    var entry = _statistic.GetLocalEntry(cond.Key);

                    if (dbCondition.ValueKey != ValueKeyEnum.Last)
                    {
                        cond.Value = entry != null ? entry[dbCondition.ValueKey] : 0D;
                    }
                }

                j++;
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Returns empty progress for an unknown uid. SingleOrDefault throws when two entries share
        /// the uid; then the first is kept and the others are removed from the list.
        /// </summary>
        public QuestProgress GetQuestProgress(string uid)
        {
            QuestEntry instance = null;

            try
            {
                instance = _quests.SingleOrDefault(f => f.Uid == uid);
            }
            catch (InvalidOperationException ex)
            {
                Debug.LogError(ex.Message);

                instance = _quests.Find(f => f.Uid == uid);

                _quests.RemoveAll(f => f.Uid == uid && f != instance);
            }

            return instance == null ? new QuestProgress() : GetProgress(instance);
        }

        /// <summary>
        /// Reports only Visible template conditions, one StepProgress each; untracked conditions
        /// show 0 of the target.
        /// </summary>
        private QuestProgress GetProgress(QuestEntry entry)
        {
            var template = _db.Get(entry.Uid);

            if (template == null)
            {
                return new QuestProgress();
            }

            var conditions = template.Conditions.Where(q => q.Visible);
            var steps = new StepProgress[conditions.Count()];

            var i = 0;
            foreach (var condition in conditions)
            {
                var tracking = entry.Conditions.SingleOrDefault(f => f.Key == condition.Key);

                if (tracking == null)
                {
                    steps[i++] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
                    continue;
                }

                if (!condition.InInventory)
                {
                    var statisticEntry = _statistic.GetLocalEntry(condition.Key);
                    var value = statisticEntry[condition.ValueKey] - tracking.Value;
                    steps[i] = new StepProgress(condition.Key, (int)value, (int)condition.Value, value >= condition.Value);
                }
                else
                {
                    steps[i] = new StepProgress(condition.Key, 0, (int)condition.Value, false);
                }

                // Progress and target are truncated to int in the StepProgress, while completion
                // compares the double values: progress 2.9 against a target of 3 shows 2 of 3 and
                // not complete.
                var current = ConditionValue(condition, tracking.Value);
                var complete = current >= condition.Value;

                steps[i] = new StepProgress(condition.Key, (int)current, (int)condition.Value, complete);

                i++;
            }

            return new QuestProgress(entry.Uid, steps);
        }

        /// <summary>
        /// Deletes the key when no entries remain, so Load then finds nothing to restore.
        /// </summary>
        private void Save()
        {
            Debug.Log("Save quests");

            if (_quests.Count > 0)
            {
                _service.SetObject(QuestProgressEntry, new QuestsJson(_quests));
            }
            else
            {
                _service.Delete(QuestProgressEntry);
            }
        }

        /// <summary>
        /// Removes only stored progress; entries in memory remain and the next Save writes them
        /// back.
        /// </summary>
        public void Clear()
        {
            _service.Delete(QuestProgressEntry);
        }

        private QuestEntry Get(string uid)
        {
            return _quests.Find(x => x.Uid == uid);
        }

        /// <summary>
        /// Runs on level unload: saves the current entries, then drops the language and unload
        /// subscriptions.
        /// </summary>
        private void Dispose()
        {
            Save();

            _onLanguageChanged.Unlisten(SetQuestTxt);
            _unLoadLevel.Unlisten(Dispose);
        }
    }
}
