/*
 * Drives the recipe detail panel: it shows the recipe chosen through RecipeSelect and lets the
 * player unlock, study, speed up and craft it. Study state lives in the player record as two
 * parallel lists, RecipeUids and RecipeTimers. A timer of long.MaxValue means unlocked but not
 * studied, a future tick value means studying until then, and a past value means studied. One
 * study runs at a time; its index is kept in _recipeIndexInProgress and broadcast through
 * RecipeStudyInProgress, and Step polls it once per second. Crafting first checks ingredients,
 * then either starts building placement or adds the item to the belt, and this class removes the
 * ingredients in the success callbacks.
 */
using System;
using System.Linq;
using ItemsPurchase;
using ItemsPurchase.Signals;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising.Enums;
using Adrvertise;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers.Controllers;
using Containers.Models;
using Dublons.Signals;
using DefaultNamespace;
using Plugins.Extensions.Acme.Utils;
using Spreadsheets.Stepables;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CraftStudiedInfoManager : ICrafting, IStepable, IPanel
    {
        private readonly UICraftStudiedInfoPanel _view;
        private readonly StackContainer _container;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly AddExpirience _addExpirience;
        private readonly RecipeSelect _select;
        private readonly LocalizationManager _localization;
        private readonly AddItemGroup _addItems;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly HudBeltManager _beltManager;
        private readonly PlayerManager _playerManager;
        private readonly DublonSignals _signals;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsInc _statisticsInc;
        private readonly Items _items;
        private readonly RecipeStudyInProgress _studyInProgress;
        private readonly CraftBuilding _craftBuilding;
        private readonly OnBackFull _onBackFull;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly ReplaceSignals _replaceSignals;
        private readonly TryRemoveItems _removeItems;
        private Recipe _recipe;
        private PlayerJson _player;
        private bool _isStudyInProgress;
        /// <summary>
        /// Index of the shown recipe in the player's RecipeUids, or -1 when the player has no entry
        /// for it.
        /// </summary>
        private int _recipeIndex;
        /// <summary>
        /// Index of the recipe whose study is running; CheckStudyInProgress sets it from saved
        /// timers, and SetStudyInProgress(false) resets it to -1.
        /// </summary>
        private int _recipeIndexInProgress;
        private float _nextTimeUpdate;
        /// <summary>
        /// Set when the study-in-progress alert is shown; ResetRecipe reads it and Unlisten clears
        /// it.
        /// </summary>
        private bool _isPopup;

        public CraftStudiedInfoManager(
            UICraftStudiedInfoPanel view,
            RecipeSelect select,
            LocalizationManager localization,
            AddItemGroup addItems,
            Transitions transitions,
            Builder builder,
            HudBeltManager beltManager,
            PlayerManager playerManager,
            DublonSignals signals,
            AdvertiseShow advertise,
            StatisticsInc statisticsInc,
            Items items,
            RecipeStudyInProgress studyInProgress,
            StackContainer container,
            CraftBuilding craftBuilding,
            OnBackFull onBackFull,
            FindConstructionPlace findConstructionPlace,
            ReplaceSignals replaceSignals,
            TryRemoveItems removeItems,
            AnalyticsRaft analyticsRaft,
            AddExpirience addExpirience
        )
        {
            _view = view;
            _container = container;
            _analyticsRaft = analyticsRaft;
            _addExpirience = addExpirience;
            _select = select;
            _localization = localization;
            _addItems = addItems;
            _transitions = transitions;
            _builder = builder;
            _beltManager = beltManager;
            _playerManager = playerManager;
            _signals = signals;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _items = items;
            _studyInProgress = studyInProgress;
            _craftBuilding = craftBuilding;
            _onBackFull = onBackFull;
            _findConstructionPlace = findConstructionPlace;
            _replaceSignals = replaceSignals;
            _removeItems = removeItems;
        }

        public string Uid => "CraftStudiedInfo";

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
            _view.Listen(OnCraft, OnNotEnoughLevel, OnStudy, OnSpeedUpForGold, OnSpeedUpForVideo,
                OnStudyComplete, Refresh);
            _select.Listen(SetRecipe);
            _player = _playerManager.GetPlayerJson();
            // Rebuilds the running-study index from the saved timers before the view is reset.
            ResetRecipe();
            _nextTimeUpdate = Time.time + 1;
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _select.Unlisten(SetRecipe);
            _isPopup = false;
        }

        /// <summary>
        /// Step runs only while the panel is active and a study is running.
        /// </summary>
        public bool IsPaused => !(_view.gameObject.activeInHierarchy && _isStudyInProgress);

        public void Step()
        {
            if (Time.time < _nextTimeUpdate)
                return;
            // Advances the schedule by one second from its own last value, not from Time.time, so
            // after a pause successive steps each run until the schedule catches up.
            _nextTimeUpdate++;
            SetStudyInProgress();
        }

        private void SetStudyInProgress()
        {
            // Remaining ticks (100 ns each) of the running study; at or below zero the study
            // counts as finished and the panel refreshes.
            var ticks = _player.RecipeTimers[_recipeIndexInProgress] - DateTime.Now.Ticks;
            if (ticks <= 0)
            {
                OnStudyComplete();
                return;
            }

            // The countdown is drawn only when the shown recipe is the one being studied.
            if (_recipeIndex != _recipeIndexInProgress)
            {
                return;
            }

            if (_recipe == null)
            {
                return;
            }

            var time = TimeUtil.GetHDSFromSecons(_recipe.SpeedUpTime);
            time = $"- {time}";
            // Example: with 90 s left, ticks is 900,000,000, so secsLeft is 90 and the gold price
            // is Cost.GetInt(90). The label shows the video speed-up amount with a leading minus.
            var secsLeft = (int) (ticks / TimeSpan.TicksPerSecond);
            _view.SetStudyInProgress(secsLeft, Cost.GetInt(secsLeft), time);
        }

        private void SetRecipe(Recipe recipe)
        {
            _recipe = recipe;
            // -1 when the recipe has no entry in the player's lists.
            _recipeIndex = _player.RecipeUids.FindIndex(r => r == _recipe.Uid);
            var name = _localization.Get(recipe.Uid, "Name");
            var description = _localization.Get(recipe.Uid, "Description");
            _view.SetRecipe(name, description, recipe);
            var requirement = recipe.Requirement;
            // A missing required building takes priority over every other state.
            if (requirement != string.Empty && !_builder.IsItemAlreadyBuilded(requirement))
            {
                var requiredText = _localization.Get("Recipe.Required") + " " +
                                   _localization.Get(requirement, "Name");
                _view.SetRequiredBuilding(requiredText);
            }
            else if (_player.Level + 1 < recipe.Level)
            {
                if (!_player.RecipeUids.Contains(recipe.Uid))
                {
                    // The player's displayed level is Level + 1. A recipe above it with no entry
                    // is offered for purchase at UnlockCost instead of study.
                    var notEnoughLevelText = _localization.Get("RecipesStudied.Unlock.LevelRequired") + " " +
                                             recipe.Level;
                    _view.SetNotEnoughLevel(notEnoughLevelText, recipe.UnlockCost);
                }
                else if (_player.RecipeTimers[_recipeIndex] != long.MaxValue)
                {
                    // An entry exists, and a timer other than long.MaxValue means study was
                    // started. A past or current tick means it is done, so crafting is shown.
                    var isCompletedReceipe = _player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks;
                    if (!isCompletedReceipe)
                    {
                        SetStudyInProgress();
                    }
                    else
                    {
                        // True when the result is a tool already held in the container or a chest,
                        // or a single-instance item already held, built or stored. The view
                        // receives this flag together with the container.
                        var canCrafting = CheckForUniqueTools() || CheckForUniqueBuildedItem();
                        _view.SetCraft(_container, canCrafting);
                    }
                }
                else
                {
                    // Unlocked but not studied: offer study, and start it at once when it takes
                    // zero seconds.
                    _view.SetStudy(recipe.Time);
                    if (recipe.Time == 0)
                    {
                        OnStudy();
                    }
                }
            }
            else if (_recipeIndex > -1 && _player.RecipeTimers[_recipeIndex] != long.MaxValue)
            {
                // Same timer test as the level-gated branch, for recipes whose level requirement
                // is met.
                var isCompletedReceipe = _player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks;
                if (!isCompletedReceipe)
                {
                    SetStudyInProgress();
                }
                else
                {
                    var canCrafting = CheckForUniqueTools() || CheckForUniqueBuildedItem();
                    _view.SetCraft(_container, canCrafting);
                }
            }
            else
            {
                // Reached when the recipe has no entry or was unlocked without being studied.
                _view.SetStudy(recipe.Time);
                if (recipe.Time == 0)
                {
                    OnStudy();
                }
            }
        }

        private void OnSpeedUpForVideo()
        {
            _advertise.ShowVideo("Recipes.Study.SpeedUpForVideo", OnVideoShow, _recipe.Uid);
        }

        private void OnVideoShow(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }

            // Moves the end tick earlier by SpeedUpTime seconds; for example, 300 s is
            // 3,000,000,000 ticks. If that passes the current time, the running study is cleared
            // here rather than waiting for Step.
            _player.RecipeTimers[_recipeIndex] -= _recipe.SpeedUpTime * TimeSpan.TicksPerSecond;
            if (_player.RecipeTimers[_recipeIndex] <= DateTime.Now.Ticks)
            {
                SetStudyInProgress(false);
            }

            SendRecipeCraftAnalytics();

            Refresh();
            _view.StartDisableTimer();
        }

        private void OnSpeedUpForGold()
        {
            // The gold price comes from the whole seconds remaining; after payment, UnlockRecipe
            // sets the timer to now, which finishes the study.
            var ticks = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            SendRecipeCraftAnalytics();
            _signals.DublonSubtract.Fire(Cost.GetInt(ticks / TimeSpan.TicksPerSecond), UnlockRecipe, placement: "recipe_study_speedup");
        }

        private void OnCraft()
        {
            // Ingredients with a null Item are left out, and OnEnoughIngridients is passed as the
            // callback for when the player has enough.
            var ingridientsData = new ItemsPurchaseManager.IngredientData()
            {
                Ingredients = _recipe.Ingredients.Where(x => x.Item != null).ToArray(),
                OnEnough = OnEnoughIngridients,
                Placement = "buy.ingridients.craft"
            };
            _removeItems.Fire(ingridientsData);
        }

        private void OnEnoughIngridients()
        {
            var cell = new Cell();
            cell.Put(_recipe.Result.Item, _recipe.Result.Amount);
            // Building results go to construction placement, with success and cancel callbacks,
            // instead of to the inventory.
            if (cell.Thing.Kind == ThingClass.Build)
            {
                _onBackFull.Fire();
                _findConstructionPlace.Fire(cell.Thing.Uid.Uid);
                _craftBuilding.Fire(cell, OnBuildSucces, OnBuildCancel);
                _replaceSignals.CraftBuilding.Fire();
                return;
            }

            // Other results are offered to the "Belt" container, with OnCraftSuccess as the
            // callback for enough space.
            var data = new InventoryObserver.Data()
            {
                Cells = new[] {cell},
                ContainerId = "Belt",
                OnSpaceEnough = OnCraftSuccess
            };
            _addItems.Fire(data);
        }

        private void OnBuildSucces()
        {
            _addExpirience.Fire(_recipe.Exp);
            _analyticsRaft.OnCraftBuilding(_recipe.Result.Item.Uid.Uid);
            // Ingredients are taken only after the building is placed.
            RemoveIngridients();
            _statisticsInc.Fire("craft.item." + _recipe.Uid);
            if (_recipe.Uid == "Radar")
            {
                _transitions.Alert.Fire("BuildRadar");
            }
        }

        private void OnBuildCancel()
        {
            // Cancelling placement reopens the crafting window on this recipe.
            _transitions.Crafting.Fire(_recipe.Uid);
        }

        private void OnCraftSuccess()
        {
            RemoveIngridients();
            _addExpirience.Fire(_recipe.Exp);
            _view.ShowHint(_recipe.Result.Amount, _recipe.Icon);
            _statisticsInc.Fire("craft.item." + _recipe.Uid);
            // Re-evaluates the panel so the unique-item flag takes the new item into account.
            SetRecipe(_recipe);
            _beltManager.OnBelt(_recipe.Result.Item);
        }

        private void RemoveIngridients()
        {
            foreach (var ingredient in _recipe.Ingredients)
            {
                if (ingredient.Item == null)
                {
                    continue;
                }

                // Removes each ingredient's Thing and Amount; entries with a null Item are
                // skipped, matching the filter in OnCraft.
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }

        private void OnNotEnoughLevel()
        {
            SendRecipeCraftAnalytics();
            // Buys the unlock for UnlockCost, with UnlockRecipe as the callback after payment.
            _signals.DublonSubtract.Fire(_recipe.UnlockCost, UnlockRecipe, placement: "recipe_buy");
        }

        private void OnStudy()
        {
            // Only one study may run at a time; a second attempt opens the alert instead.
            if (_isStudyInProgress)
            {
                _transitions.Alert.Fire("StudyInProgress");
                _isPopup = true;
                return;
            }

            if (_recipeIndex == -1)
            {
                // A new recipe gets entries at the end of both parallel lists. Time is in seconds
                // and 10,000,000 converts it to ticks, so 60 s ends 600,000,000 ticks from now.
                _player.RecipeUids.Add(_recipe.Uid);
                _player.RecipeTimers.Add(DateTime.Now.Ticks + _recipe.Time * 10000000);
                _recipeIndexInProgress = _player.RecipeUids.Count - 1;
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks + _recipe.Time * 10000000;
                _recipeIndexInProgress = _recipeIndex;
            }

            SetStudyInProgress(true);
            Refresh();
        }

        public StudyTimers GetStudyTimer()
        {
            // Returns null when nothing is running, when no timers exist, or when the remaining
            // time has run out; otherwise it returns the recipe uid and the whole seconds left.
            if (_recipeIndexInProgress == -1)
                return null;

            if (_player == null || _player.RecipeTimers == null || _player.RecipeTimers.Count < 1)
            {
                return null;
            }

            var ticks = _player.RecipeTimers[_recipeIndexInProgress] - DateTime.Now.Ticks;
            var secsLeft = (int) (ticks / TimeSpan.TicksPerSecond);
            if (secsLeft <= 0)
            {
                return null;
            }

            var recipe = _player.RecipeUids[_recipeIndexInProgress];
            return new StudyTimers(recipe, secsLeft);
        }

        private void Refresh()
        {
            if (_recipe != null)
            {
                SetRecipe(_recipe);
            }
        }

        private void SetStudyInProgress(bool inProgress)
        {
            _isStudyInProgress = inProgress;
            // Broadcasts the flag, which the recipe list panel stores.
            _studyInProgress.Fire(inProgress);
            if (!inProgress)
            {
                _recipeIndexInProgress = -1;
            }
        }

        private void OnStudyComplete()
        {
            SendRecipeCraftAnalytics();
            SetStudyInProgress(false);
            Refresh();
        }

        private void SendRecipeCraftAnalytics()
        {
            if (_recipe != null)
            {
                _analyticsRaft.OnStudyRecipe(_recipe.Uid);
            }
        }

        private void CheckStudyInProgress()
        {
            for (var i = 0; i < _player.RecipeTimers.Count; i++)
            {
                // long.MaxValue is excluded because it marks unlocked-but-unstudied recipes and is
                // always greater than now. The first running study found also becomes the shown
                // index.
                if (_player.RecipeTimers[i] > DateTime.Now.Ticks && _player.RecipeTimers[i] != long.MaxValue)
                {
                    _recipeIndex = i;
                    _recipeIndexInProgress = i;
                    SetStudyInProgress(true);
                    return;
                }
            }

            SetStudyInProgress(false);
        }

        private void UnlockRecipe()
        {
            if (_recipeIndex == -1)
            {
                // A recipe without an entry becomes unlocked but unstudied. A known one has its
                // timer set to now, which counts as studied.
                _player.RecipeUids.Add(_recipe.Uid);
                _player.RecipeTimers.Add(long.MaxValue);
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks;
                SetStudyInProgress(false);
            }

            // The change is saved right after payment, then the panel is redrawn.
            _playerManager.Save();
            SetRecipe(_recipe);
        }

        private void ResetRecipe()
        {
            CheckStudyInProgress();
            // After the alert was shown, the recipe being studied is reopened; otherwise the view
            // is cleared.
            if (_isStudyInProgress && _isPopup)
            {
                var uid = _player.RecipeUids[_recipeIndexInProgress];
                var recipe = _items.Recipes.First(r => r.Uid == uid);
                SetRecipe(recipe);
            }
            else
                _view.ResetRecipe();
        }

        private bool CheckForUniqueBuildedItem()
        {
            // True for a single-instance result that is already in a chest, already built, or in
            // the container.
            return _recipe.Result.Item.Single && (_builder.IsItemInChest(_recipe.Result.Thing.Uid) ||
                                                  _builder.IsItemAlreadyBuilded(_recipe.Result.Thing.Uid) ||
                                                  _container.Contains(_recipe.Result.Thing));
        }

        private bool CheckForUniqueTools()
        {
            // True for a tool result that is already in the container or a chest.
            return _recipe.Result.Item.Kind == ThingClass.Tools &&
                   (_container.Contains(_recipe.Result.Thing) ||
                    _builder.IsItemInChest(_recipe.Result.Thing.Uid));
        }

        public void FocusOnButton(bool focus)
        {
            _view.FocusOnButton(focus);
        }

        /// <summary>
        /// Window-open signals for the alert popup and for reopening the crafting window on a
        /// recipe uid.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                Crafting = window.Window<CraftingStudiedManager, string>();
            }
        }

        /// <summary>
        /// Uid of the recipe being studied and its whole seconds left, as returned by
        /// GetStudyTimer.
        /// </summary>
        public class StudyTimers
        {
            public string Receipt;
            public int Time;

            public StudyTimers(string receipt, int time)
            {
                Receipt = receipt;
                Time = time;
            }
        }
    }
}
