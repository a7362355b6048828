/*
 * Drives the controls part of the HUD. It routes the view's button callbacks to window transitions
 * and replace signals, and keeps flags that gate those buttons: shark attack, swimming, in-game
 * pause, replace mode and island position. The constructor sorts the activities and subscribes to
 * signals that last until UnloadLevel, while Listen and Unlisten add and remove the ones tied to
 * the HUD being shown. Step, run repeatedly, picks the current activity and feeds press-and-hold
 * input into it. Quest signals decide which buttons flash, and a collected dublon opens a
 * two-minute offer redeemed by watching a video.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Joys;
using Advertising.Enums;
using Construct.Replace;
using Construct.Replace.Signals;
using DefaultNamespace;
using DefaultNamespace.Survival.StopTraining;
using DG.Tweening;
using LoadLevelManager.Signals;
using Markers;
using Observer;
using Observer.Interfaces;
using Observer.Models;
using Other;
using Quests;
using Quests.Signals;
using Spreadsheets.Stepables;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows.Popup.OfferPopup;
using Survival.Windows.Popup.VideoPopup;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// One instance keeps all HUD button state. Its flags are written by signal handlers and read
    /// by the button handlers and by Step, so each handler sees whatever the most recent signal
    /// set.
    /// </summary>
    public class HudControlsManager : IHud, IStepable
    {
        private readonly JoysPlayer _player;
        private readonly Survival.Views.UIView.UIHudControlsPanel _view;
        private readonly AnalyticsManager _analytics;
        private readonly IActivity[] _activities;

        private readonly Transitions _transitions;
        private readonly SaveGameManager _saveGame;

        private readonly ScreenStateChange _screenState;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;

        private readonly AdvertiseShow _advertise;
        private readonly Swimming _onSwimming;
        private readonly Acme.Localization.Controllers.LocalizationManager _localization;


        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsManager _statisticsManager;

        private readonly LockInput _lockInput;
        private readonly EventMessage _eventMessage;

        private readonly TutorialManager _tutorialManager;
        private readonly MovementController _movement;

        private readonly UnloadLevel _unloadLevel;
        private readonly ReplaceSignals _replaceSignals;
        private readonly QuestSignals _questStart;
        private readonly QuestDone _questDone;
        private readonly QuestsDatabase _quests;
        private readonly UIHudMarkerView _markerView;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly RedMarkManager _redMarkManager;
        private readonly Pause _pauseInGame;
        private readonly SharkAttacked _sharkAttacked;

        /// <summary>
        /// True between a successful Listen and Unlisten. It keeps Listen from subscribing twice
        /// and lets the delayed callback in OnPlayerLookAt skip re-enabling input after Unlisten.
        /// </summary>
        private bool _listen;
        /// <summary>
        /// Set when a dublon is picked up. DublonTick counts down to _dublonTimeOut and clears the
        /// offer once that time passes.
        /// </summary>
        private bool _dublonActive;
        private DateTime _dublonTimeOut;
        private bool _firstChest;
        private bool _isSwim;
        private bool _isPauseInGame;
        /// <summary>
        /// Last screen reported by the screen-state signal, used for the activities' IsActual
        /// checks.
        /// </summary>
        private ScreenState _opened;
        private IActivity _activity;
        /// <summary>
        /// Press-and-hold activity currently being driven. _pressed mirrors the touch state from
        /// OnPress, and _lastPressed records that the previous Step was pressed, so the next
        /// unpressed Step calls Release once.
        /// </summary>
        private IActivityLerp _currentLerp;
        private bool _pressed;
        private bool _lastPressed;

        /// <summary>
        /// Both observables are registered with the observer manager in the constructor, so other
        /// observers can follow the screen state and whether an activity is in use. The _state and
        /// _isUseActivity properties below write through SetValue.
        /// </summary>
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>("ScreenState", true);
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);
        private bool _isSharkAttacked;

        private ScreenState _state
        {
            get => _observableScreenState.Value;
            set => _observableScreenState.SetValue(value);
        }

        private bool _isUseActivity
        {
            get => _observableIsUseActivity.Value;
            set => _observableIsUseActivity.SetValue(value);
        }

        private bool _isPlayerOnIsland;
        private Islands.Data.Index _currentIslandIndex;

        private bool _isReplace;
        /// <summary>
        /// Read in OnReplace to decide whether the replace button starts or cancels replacement.
        /// </summary>
        private Observer.Interfaces.IObserver<ReplaceCondition> _replaceCondition;

        /// <summary>
        /// Item passed to the crafting window by the craft button. It holds the quest step's
        /// parameter while a Build step flashes and is empty otherwise.
        /// </summary>
        private string _selectorItem;
        /// <summary>
        /// Marker currently highlighted, so the next MarkerSelect can switch it off before
        /// selecting another.
        /// </summary>
        private string _markerName;
        private Quest _currentQuest;
        /// <summary>
        /// Set to -1 when no flashing quest step is active.
        /// </summary>
        private int _currentQuestStep;
        private int _countDublon;
        /// <summary>
        /// Tick deadline that limits the red-mark check in Step to about once per second.
        /// </summary>
        private long _pauseForStep;
        private readonly ItemGenerator _itemGenerator;

        public HudControlsManager(Survival.Views.UIView.UIHudControlsPanel view, JoysPlayerSettings playerSettings,
            AnalyticsManager analytics, List<IActivity> activities, Swimming onSwimming,
            Transitions transitions, ScreenStateChange screenState, SaveGameManager saveGame, AddSpecialItem addSpecial,
            RemoveSpecialItem removeSpecial, AdvertiseShow advertise, Acme.Localization.Controllers.LocalizationManager localization, StatisticsAdd statisticsAdd, StatisticsManager statisticsManager, ObserverManager observerManager, Survival.Signals.ScreenMessage addItemToScreen, LockInput lockInput, TutorialManager tutorialManager, MovementController movement, UnloadLevel unloadLevel, Pause pauseInGame, SharkAttacked sharkAttacked, EventMessage eventMessage, ReplaceSignals replaceSignals, PlayerOnIsland playerOnIsland, QuestSignals questStart, QuestDone questDone, QuestsDatabase quests,UIHudMarkerView markerView,StopTrainingManager stopTrainingManager,RedMarkManager redMarkManager ,ItemGenerator itemGenerator)
        {
            _view = view;
            _player = playerSettings.Joys;
            _analytics = analytics;

            _onSwimming = onSwimming;

            _transitions = transitions;
            _screenState = screenState;
            _saveGame = saveGame;

            _addSpecial = addSpecial;
            _removeSpecial = removeSpecial;

            _advertise = advertise;
            _localization = localization;
            _statisticsAdd = statisticsAdd;
            _statisticsManager = statisticsManager;
            _lockInput = lockInput;
            _tutorialManager = tutorialManager;
            _pauseInGame = pauseInGame;
            _sharkAttacked = sharkAttacked;
            _eventMessage = eventMessage;
            _movement = movement;

            _unloadLevel = unloadLevel;
            _replaceSignals = replaceSignals;
            _questStart = questStart;
            _questDone = questDone;
            _quests = quests;
            _markerView = markerView;
            _stopTrainingManager = stopTrainingManager;
            _redMarkManager = redMarkManager;
            _itemGenerator = itemGenerator;

            // Sorts by descending Priority, because the comparison is negated, so the first-match
            // loop in Step picks the highest-priority actual activity. For example, priorities 1,
            // 5 and 3 become 5, 3 and 1.
            activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));

            _activities = activities.ToArray();

            observerManager.RegisterObservable(ref _observableIsUseActivity);
            observerManager.RegisterObservable(ref _observableScreenState);
            _replaceCondition = observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");

            // The subscriptions below last for the manager's time in the level. UnloadLevel
            // removes the unload, pause, screen-state and quest ones.
            addItemToScreen.Listen(_view.ShowItemGet);

            _unloadLevel.Listen(UnloadLevel);
            _pauseInGame.Listen(PauseInGame);
            _screenState.Listen(OnScreenStateChange);

            _replaceSignals.InitReplace.Listen(OnInitReplace);
            _replaceSignals.ResetReplace.Listen(OnResetReplace);
            _replaceSignals.CraftBuilding.Listen(OnInitReplace);

            playerOnIsland.Listen(ChangePlacePlayer);

            _questStart.QuestStepStart.Listen(OnQuestStart);

            _questDone.Listen(OnQuestDone);
        }

        public string Uid => "Controls";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Runs before the _listen guard, so every call shows the swim anchor, even when the
            // HUD is already listening.
            ShowSwimAnchor(true);

            if (_listen) return;
            // A ZenjectException from subscribing is only logged, and in that case _listen is left
            // false.
            try
            {
                _screenState.Listen(_view.OnScreenStateChange);
            
                // Firing None after the view subscribes resets both the view and, through
                // OnScreenStateChange, _opened to the no-window state.
                _state = ScreenState.None;
                _screenState.Fire(_state);

                _lockInput.Listen(OnPlayerLookAt);
                EnableMovement();

                _onSwimming.Listen(OnSwimming);
                _addSpecial.Listen(OnAddSpecial);
                _statisticsAdd.Listen(OnStatisticsAdd);

                _sharkAttacked.Listen(OnSharkAttacked);

                _listen = true;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated listen");
                Debug.LogError(e.Message);
            }

            // With all false, marker and map flashes are left as they are, and the craft button is
            // updated only when the current quest's Uid is "Quest14". With no active step, every
            // flash is switched off.
            StartFlashing(false);
        }

        public void Unlisten()
        {
            if (!_listen) return;
            try
            {
                // Ends any hold activity in progress before input is cut.
                if (_currentLerp != null) _currentLerp.NotActual();

                _lockInput.Unlisten(OnPlayerLookAt);

                _view.Unlisten();
                _screenState.Unlisten(_view.OnScreenStateChange);

                _onSwimming.Unlisten(OnSwimming);
                _addSpecial.Unlisten(OnAddSpecial);
                _statisticsAdd.Unlisten(OnStatisticsAdd);

                _sharkAttacked.Unlisten(OnSharkAttacked);

                _listen = false;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("[Raft] Error repeated unlisten");
                Debug.LogError(e.Message);
            }
        }

        private void OnStatisticsAdd(string name, double count)
        {
            // Only names with at least three dot-separated parts that start with "show.damage."
            // reach the view. For example, "show.damage.shark" with 12.7 shows 12, because the
            // cast to int truncates.
            var nameParts = name.Split('.');
            if(nameParts.Length < 3) return;
            
            if (nameParts[0] == "show" && nameParts[1] == "damage")
            {
                Debug.Log("SHOW DAMAGE " + nameParts[2]);
                _view.ShowEnemyDamage((int)count);
            }
        }

        private void UnloadLevel()
        {
            // Removes the per-show subscriptions first, then the level-lifetime ones made in the
            // constructor.
            Unlisten();
            _unloadLevel.Unlisten(UnloadLevel);
            _pauseInGame.Unlisten(PauseInGame);
            _screenState.Unlisten(OnScreenStateChange);
            _questStart.QuestStepStart.Unlisten(OnQuestStart);
            _questDone.Unlisten(OnQuestDone);
        }

        /// <summary>
        /// The screen the HUD, its activities and the movement agree on: set by the HUD's own
        /// buttons and by the windows, which report None when they close.
        /// </summary>
        private void OnScreenStateChange(ScreenState state)
        {
            _opened = state;
            _state = state;
        }

        private void PauseInGame(bool pause)
        {
            _isPauseInGame = pause;
        }

        private void ChangePlacePlayer(bool playerOnIsland, Islands.Data.Index index)
        {
            _isPlayerOnIsland = playerOnIsland;
            _currentIslandIndex = index;
        }

        public void ShowSwimAnchor(bool show)
        {
            _view.ShowSwimAnchor(show);
        }

        #region Screen Action

        /// <summary>
        /// Craft button handler: opens crafting with the item the quest flash stored, then stops
        /// the craft flash.
        /// </summary>
        private void OnCrafting()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }

            OnCrafting(_selectorItem);
            _view.SelectCraftButton(false);
        }

        private void OnHome()
        {
            // Unlike the other buttons, no shark, pause or replace check applies here.
            _transitions.BackToRaft.Fire();
            _view.SelectHomeButton(false);
        }

        public void OnMap()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }

            // The map is blocked on an island and during replace mode. The map flash is cleared
            // only when the map actually opens.
            if (_isPlayerOnIsland || _isReplace)
            {
                return;
            }
            
            _view.SelectMapButton(false);
            _transitions.MapWindow.Fire();
        }
        #endregion
        
        #region FlashingWithQuest

        private void OnQuestStart(string questName, int step)
        {
            // While stop-training is on, quest steps never flash anything.
            if (_stopTrainingManager.IsStop)
            {
                DisableAllFlashing();
                return;
            }
            
            _currentQuest = _quests.Get(questName);
            _currentQuestStep = step;
            
            // Quiet quests and out-of-range steps clear the tracked step, so the StartFlashing
            // call below switches every flash off. For example, step 3 of a quest with three step
            // types is out of range.
            if(_currentQuest.Quiet || step >= _currentQuest.QuestTypes.Count)
            {
                _currentQuest = null;
                _currentQuestStep = -1;
            }
            else if(_isPlayerOnIsland)
            {
                // On an island, a step that is not about this island flashes only the home button
                // and keeps the stored step for when the player leaves.
                if(_currentQuest.QuestTypes[step].Type != Quest.Type.Island)
                {
                    _view.SelectHomeButton(true);
                    return;
                }

                if (_currentQuest.QuestTypes[step].Parameter != _currentIslandIndex.GetUid())
                {
                    _view.SelectHomeButton(true);
                    return;
                }
            }
            StartFlashing();
        }

        public void StartFlashing(bool all = true)
        {
            // Home flashing is cleared here only off the island; on the island, OnQuestStart
            // manages it.
            if(!_isPlayerOnIsland)
                _view.SelectHomeButton(false);

            if (_currentQuest == null || _currentQuestStep < 0 || _currentQuestStep >= _currentQuest.QuestTypes.Count ||_stopTrainingManager.IsStop)
            {
                DisableAllFlashing();
                return;
            }

            var type = _currentQuest.QuestTypes[_currentQuestStep].Type;

            if (all)
            {
                // The marker is highlighted only for BuildInStation steps. For any other type, the
                // previous marker is switched off.
                MarkerSelect(_currentQuest.QuestTypes[_currentQuestStep].Parameter, type == Quest.Type.BuildInStation);
                _view.SelectMapButton(type == Quest.Type.Island || type == Quest.Type.Anchor);
            }

            if (all || _currentQuest.Uid == "Quest14")
            {
                // A Build step flashes craft only off the island, and its parameter is stored so
                // the craft button opens that item.
                if (type == Quest.Type.Build && !_isPlayerOnIsland)
                {
                    _view.SelectCraftButton(true);
                    _selectorItem = _currentQuest.QuestTypes[_currentQuestStep].Parameter;
                }
                else
                {
                    _view.SelectCraftButton(false);
                    _selectorItem = string.Empty;
                }
            }
        }

        private void DisableAllFlashing()
        {
            _selectorItem = string.Empty;
            MarkerSelect(string.Empty, false);

            _view.SelectCraftButton(false);
            _view.SelectMapButton(false);
            _view.SelectHomeButton(false);
        }

        public void HideMapButtonFlash()
        {
            _view.SelectMapButton(false);
        }

        private void MarkerSelect(string marker, bool show)
        {
            if (show)
            {
                _markerView.SelectMarker(_markerName, false);
                // The parameter may hold a comma-separated list, and only the first entry names
                // the marker. For example, "a,b" selects "a".
                var markerData = marker.Split(',');
                _markerName = markerData[0];
                _markerView.SelectMarker(_markerName, true);
            }
            else
            {
                // When hiding, _markerName keeps its value, and the next show switches it off
                // again before selecting another.
                _markerView.SelectMarker(_markerName, false);
            }
        }
        
        private void OnQuestDone(string questName)
        {
            // Clearing the quest makes StartFlashing switch every flash off until the next step
            // starts.
            _currentQuest = null;
            StartFlashing();
        }
        #endregion

        public void StartStopTraining()
        {
            _stopTrainingManager.Start(_currentQuest);
        }
        
        #region Other
        private bool IsNeedLevelForMap()
        {
            // The map button shows when an island is visible on the global map and the player is
            // not standing on one.
            return GlobalMap.PlayerPositionManager.IsIslandVisible &&
                   !_movement.IsOnIsland();
        }
        
        private bool IsNeedlevelForHome()
        {
            // Home shows only after the "Quest13" tutorial is reached, on an island, and not while
            // paused.
            return _tutorialManager.CurrentTutorial() >= _tutorialManager.GetTutorialNumber("Quest13") &&
                   _movement.IsOnIsland()&& !_isPauseInGame;
        }

        private bool IsNeedlevelForReplace()
        {
            return !_movement.IsOnIsland();
        }
        
        private void OnPlayerLookAt(float time)
        {
            // Input is cut while the camera looks at something and comes back after the given
            // seconds, if the HUD still listens; EnableMovement passes every handler again.
            _view.Unlisten();
            DOVirtual.DelayedCall(time, () => { if (_listen) EnableMovement(); });
        }

        private void EnableMovement()
        {
            // The view stores these callbacks. After _view.Unlisten in OnPlayerLookAt or Unlisten,
            // this call connects them again.
            _view.Listen(_player, OnPause, OnMap, OnBackpack, OnCrafting, OnAction, OnPress, OnDublon, OnHome,
                OnReplace, OnExitGame);
        }
        
        private void OnReplace()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            // Swimming or a held activity makes the button do nothing. Otherwise, a detected
            // placement starts replace mode, and any other condition cancels it.
            if (_isSwim || _isUseActivity) return;
            
            switch (_replaceCondition.Value)
            {
                case ReplaceCondition.Detect:
                    _replaceSignals.InitReplace.Fire();
                    break;
                default:
                    _replaceSignals.ResetReplace.Fire();
                    break;
            }
        }

        private void OnInitReplace()
        {
            // Replace mode hides the action button, and ResetReplace brings it back. CraftBuilding
            // also enters this mode.
            _isReplace = true;
            _view.ShowActionButton(false);
        }

        private void OnResetReplace()
        {
            _isReplace = false;
            _view.ShowActionButton(true);
        }

        private void OnAddSpecial(string item)
        {
            // Only the "Dublon" special item starts the offer. The description appears only when
            // the statistics show no dublons collected yet.
            if (item != "Dublon") return;
            var stat = _statisticsManager.GetEntry("player.collected.dublon");
            _firstChest = stat == null || stat.Total == 0;
            _dublonActive = true;
            // Each new dublon restarts the two-minute window, measured in local clock time.
            _dublonTimeOut = DateTime.Now.AddMinutes(2);
            _view.SetDublonButton(true);
            if (_firstChest)
                _view.ShowDublonDescription();
        }

        private void OnDublon()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            if (_isPauseInGame) return;
            // The amount is drawn from the first entry of the pickable table. Integer Range
            // excludes its upper bound, hence Max+1: Min 5 and Max 10 give 5 to 10.
            var itemsPickable = _itemGenerator.GetPickableRandom("Dublon");
            _countDublon = UnityEngine.Random.Range(itemsPickable.Items[0].Min, itemsPickable.Items[0].Max+1);
            
            var currentDataPopup = new ItemsPurchasePopupManager.Data()
            {
                Value = _countDublon,
                OnYes = OnVideoDublon
            };
            
            // The popup calls OnVideoDublon on yes. The amount stays in _countDublon until the
            // video result arrives.
            _transitions.OpenDublon.Fire(currentDataPopup);
        }
        
        private void OnVideoDublon()
        {
            _advertise.ShowVideo("box_dublon", OnComplete);
        }

        private void OnComplete(Result result)
        {
            // A result other than success closes the offer view but leaves _dublonActive set, so
            // DublonTick keeps counting down.
            if (result != Result.Success)
            {
                _view.DublonClose();
                return;
            }
            
            // Success credits the saved player and records the statistic, so later pickups skip
            // the first-chest description. It then removes the special item and ends the offer.
            _saveGame.GetPlayer().Dublon += _countDublon;
            _statisticsAdd.Fire("player.collected.dublon", _countDublon);
            _removeSpecial.Fire("Dublon");
            var parameters = new Dictionary<string, object> {{"button", "click"},};
            _analytics.Event("special.item.dublon", parameters);
            
            _dublonActive = false;
            _view.SetDublonButton(false);
            _view.ShowItemGet(new Survival.Views.PrimitiveView.Models.ItemAdd(Other.UISupport.UISupport.GetSprite("coins_chest_01"),
                $"+{_countDublon} {_localization.Get("Dublon", "Name")}"));
        }

        #endregion

        #region Non Screen Action

        private void OnPause()
        {
            // Pause is refused only while a hold activity is in use. The screen state is fired
            // before the window opens.
            if (_isUseActivity) return;

            _state = ScreenState.Pause;
            _screenState.Fire(_state);
            _transitions.Pause.Fire();
        }

        private void OnBackpack()
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            if (_isUseActivity || _isSwim || _isPauseInGame) return;

            // Opening the backpack cancels replace mode first.
            if (_isReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            
            _state = ScreenState.Backpack;
            _screenState.Fire(_state);

            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        public void OnCrafting(string item)
        {
            if (_isSharkAttacked)
            {
                ShowSharkMessage();
                return;
            }
            
            if (_isUseActivity || _isSwim || _isPauseInGame) return;

            if (_isReplace)
            {
                _replaceSignals.ResetReplace.Fire();
            }
            CraftOpen(item);
        }

        /// <summary>
        /// Public entry that skips the shark, swim, pause and activity checks. It sets and fires
        /// Crafting before opening the window.
        /// </summary>
        public void CraftOpen(string item)
        {
            _state = ScreenState.Crafting;
            _screenState.Fire(_state);

            _transitions.Crafting.Fire(item);
        }
        #endregion

        #region Step
        public void Step()
        {
            // Button visibility is recomputed on every step.
            _view.ShowButtons(IsNeedLevelForMap(),IsNeedlevelForHome(), IsNeedlevelForReplace());
            
            // While a hold activity reports use, it owns the input and the list is not searched.
            // Otherwise, the first actual activity, highest priority first, becomes current.
            _isUseActivity = _currentLerp != null && _currentLerp.IsUse();

            if (_isUseActivity)
            {
                // Blinking hints are shown only when no window is open.
                if (_state == ScreenState.None) _view.SetBlink(_currentLerp.Check());

                // Holding calls Press each step and shows the returned power. The first step after
                // release calls Release once and zeroes the power bar.
                if (_pressed)
                {
                    var power = _currentLerp.Press();
                    _view.SetPower(power);
                    _lastPressed = true;
                }
                else if (_lastPressed)
                {
                    _currentLerp.Release();
                    _lastPressed = false;
                    _view.SetPower(0);
                }

                // A hold activity that is no longer actual for the open screen is dropped, so the
                // next step searches the list again.
                if (!_currentLerp.IsActual(_opened))
                {
                    _currentLerp.NotActual();
                    _currentLerp = null;
                }
            }
            else
            {
                _activity = null;

                foreach (var a in _activities)
                {
                    if (!a.IsActual(_opened)) continue;

                    _activity = a;

                    // Switching to a different activity ends the previous hold activity.
                    if (_currentLerp != null && _activity != _currentLerp)
                    {
                        _currentLerp.NotActual();
                        _currentLerp = null;
                    }

                    _view.SetAction(a.Icon);

                    if (_state == ScreenState.None) _view.SetBlink(a.Check());

                    break;
                }

                // A hold activity moves to _currentLerp and _activity is cleared, so a release in
                // OnPress does not also call Act on it. A plain activity stays in _activity for
                // OnPress.
                if (_activity is IActivityLerp)
                {
                    _currentLerp = (IActivityLerp) _activity;
                    _activity = null;
                }
            }
            
            // The deadline is pushed one second ahead each time it passes.
            if (_pauseForStep < DateTime.Now.Ticks)
            {
                _pauseForStep = DateTime.Now.AddSeconds(1).Ticks;

                var showRed = _redMarkManager.IsRedMarkerVisible();

                _view.ShowRedButtonForCraft(showRed);
            }
        }

        /// <summary>
        /// Called from the IsPaused getter, this shows the remaining time as minutes and seconds,
        /// so 95 seconds left shows "01:35". Once under one second remains, it removes the item and
        /// reports a fail event.
        /// </summary>
        private void DublonTick()
        {
            if (!_dublonActive) return;
            var timeLeft = _dublonTimeOut - DateTime.Now;
            if ((int) timeLeft.TotalSeconds > 0)
            {
                _view.SetDublonTime(string.Format("{0:00}:{1:00}", (int) timeLeft.TotalMinutes, timeLeft.Seconds));
                return;
            }

            _removeSpecial.Fire("Dublon");
            var parameters = new Dictionary<string, object> {{"button", "fail"},};
            _analytics.Event("special.item.dublon", parameters);
            _dublonActive = false;
            _view.SetDublonButton(false);
        }

        private void OnSwimming(bool isSwim)
        {
            // Entering or leaving water ends any hold activity and resets the power display.
            if (_currentLerp != null)
            {
                _currentLerp.NotActual();
                _currentLerp = null;
            }

            _isSwim = isSwim;
            _lastPressed = false;
            _view.SetPower(0);
        }

        private void OnAction()
        {
        }

        private void OnPress(bool press, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Touches during the in-game pause are ignored entirely. Otherwise, each touch also
            // goes to the look touchpad.
            if (_isPauseInGame) return;
            _pressed = press;
            _view.LookTouchpad.OnActivityPresed(eventData, 0.4f);

            // A hold activity acts on press down, while a plain activity acts on release.
            if (press)
            {
                if (_currentLerp != null)
                {
                    _currentLerp.Act();
                }
            }
            else
            {
                if (_activity != null)
                {
                    _activity.Act();
                }
            }
        }

        #endregion

        #region Shark

        private void OnSharkAttacked(bool isAttack)
        {
            _isSharkAttacked = isAttack;
        }

        private void ShowSharkMessage()
        {
            _eventMessage.Fire("SharkAttack",EventMessageType.Alert);   
        }

        private void OnExitGame()
        {
            Debug.Log($"Current state = {_state}");
            // Exit opens only when no window is open.
            if (_state != ScreenState.None) return;
            _transitions.ExitFromGame.Fire();
        }
        #endregion
        
        /// <summary>
        /// Reading this property also advances the dublon countdown.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                DublonTick();
                return _isPauseInGame;
            }
        }

        /// <summary>
        /// Opening signals for each window the HUD can show, each built from the windows
        /// controller. The second generic argument is the payload passed on Fire.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PauseManager> Pause;
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<ExitFromGameManager> ExitFromGame;
            public readonly OpenSignal<BackToRaftPopupManager> BackToRaft;
            public readonly OpenSignal<GlobalMap.MapView.MapWindowInterface.MapWindowInterfaceManager> MapWindow;
            public readonly OpenSignal<VideoForDublonsManager,ItemsPurchasePopupManager.Data> OpenDublon;
            
            public Transitions(WindowsController window)
            {
                Pause = window.Window<PauseManager>();
                Crafting = window.Window<CraftingStudiedManager, string>();
                Backpack = window.Window<BackpackManager, string>();
                ExitFromGame = window.Window<ExitFromGameManager>();
                BackToRaft = window.Window<BackToRaftPopupManager>();
                MapWindow = window.Window<GlobalMap.MapView.MapWindowInterface.MapWindowInterfaceManager>();
                OpenDublon = window.Window<VideoForDublonsManager,ItemsPurchasePopupManager.Data>();
            }
        }
    }
}
