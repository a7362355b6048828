/*
 * Runs the panel of an upgradable crafting station. It mirrors the current station's stored data
 * entries into per-slot arrays for condition, start timestamp and duration, and shows four output
 * slots. Attach must run before Listen, because Attach picks the station instance that SetData and
 * every handler read. Step is polled on a half-second period; it counts cooking slots down and
 * marks finished ones ready. View callbacks collect results, buy slots for dublons or a video,
 * start recipes once ingredients are covered, and speed timers up while keeping the processes
 * manager's global timer in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using DefaultNamespace;
using DefaultNamespace.Survival.StopTraining;
using DG.Tweening;
using InteractableInterface.Signals;
using Quests;
using Quests.Signals;
using Regions.Managers;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Enums;
using UnityEngine;
using Random = UnityEngine.Random;
using Zenject;
using Acme.Localization.Controllers;
using Adrvertise;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Object = UnityEngine.Object;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Slot conditions are small integer codes shared by every method here: -1 is a hidden slot, 0
    /// is buyable, 1 is free, 2 is cooking and 3 is ready to take. IsPaused reports true while the
    /// view is inactive in the hierarchy.
    /// </summary>
    public class StationUpgradableManager : ICrafting, IStepable, IPanel
    {
        private readonly UIStationUpgradablePanel _view;
        private readonly StationManager _stationManager;
        private readonly ProcessesManager _processesManager;
        private readonly LocalizationManager _localizationManager;
        private readonly TutorialManager _tutorialManager;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly QuestSignals _questStart;
        private readonly QuestsDatabase _quests;
        private readonly StackContainer _container;
        private readonly Statistics.Signals.StatisticsInc _statisticsInc;

        /// <summary>
        /// Index 0 stays 0, and SetCosts fills indices 1 to 3 from the station's Costs. Index 4 is
        /// never written, so it stays 0. GetCost indexes this array by the number of owned slots.
        /// </summary>
        private readonly int[] _costs = new int[5];
        /// <summary>
        /// Filled per slot by Step from the remaining seconds of each cooking slot. OnSpeedUp reads
        /// it.
        /// </summary>
        private readonly int[] _speedUpCost = new int[4]; // Дублоны для ускорения времени

        private readonly Transitions _transitions;
        private readonly AddItem _addItem;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly Dublons.Signals.DublonSignals _dublonSignals;
        private readonly StationRecipeSelect _recipeSelect;
        private readonly StationRecipeReset _recipeReset;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _playerStatus;              //Статистика персонажа


        private readonly AdvertiseShow _advertise;
        private readonly IDataService _data;
        /// <summary>
        /// The slot that the pending asynchronous action targets (cook, buy or speed-up). Callbacks
        /// read it only when they fire, so it must still name that slot at that point.
        /// </summary>
        private int _index;
        /// <summary>
        /// True while the slot-cost label should show first-buy (video) mode rather than a dublon
        /// price.
        /// </summary>
        private bool _isFirstBuy;
        private StationInstance _instance;

        /// <summary>
        /// These entries come from the station's Data in SetData. Setting Value changes the
        /// station's own entries rather than copies, as the null checks on them show they are
        /// objects.
        /// </summary>
        private LongEntry[] _cellConditions;
        private LongEntry[] _cellTimestamps;
        private LongEntry[] _cellDurations;
        /// <summary>
        /// SetNext stores a slot index in this entry: the ready slot, or the cooking slot closest
        /// to finishing, or -1.
        /// </summary>
        private LongEntry _recipe;
        /// <summary>
        /// Counts recipes started at the current level. RefreshUpgradePanel divides it by the
        /// level's ProcessCount to show progress.
        /// </summary>
        private LongEntry _processCount;
        /// <summary>
        /// Zero-based station level. Labels show it plus one.
        /// </summary>
        private LongEntry _level;
        private readonly Consume _onConsume;
        private readonly RadarManager _radarManager;    //Менеджер Радара
        /// <summary>
        /// Seconds that one video speed-up removes, per slot, taken from the recipe's SpeedUpTime.
        /// </summary>
        private int[] _speedUpVideos;
        private float _nextTimeToUpdate;
        private readonly ItemsPurchase.Signals.TryRemoveItems _removeItems;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;

        private float _updatePeriod = 0.5f;
        /// <summary>
        /// Set by OnQuestStart, which can run while the panel is closed. It is applied to the view
        /// only on the next Listen.
        /// </summary>
        private bool _flashing = false;
        
        /// <summary>
        /// Dependencies are stored here. The quest-step subscription is made at construction, not
        /// in Listen, so _flashing follows quest progress even while the panel is hidden.
        /// </summary>
        public StationUpgradableManager(
            UIStationUpgradablePanel view,
            StackContainer container,
            Statistics.Signals.StatisticsInc statisticsInc,
            Transitions transitions,
            AddItem addItem,
            StationManager stationManager,
            UpdateInterfaceTree updateTree,
            ProcessesManager processesManager,
            Dublons.Signals.DublonSignals dublonSignals,
            StationRecipeSelect recipeSelect,
            StationRecipeReset recipeReset,
            OnBack onBack,
            PlayerStatus playerStatus,
            IDataService data,
            AdvertiseShow advertise,
            LocalizationManager localizationManager,
            Consume onConsume,
            RadarManager radarManager,
            QuestSignals questStart,
            QuestsDatabase quests,
            ItemsPurchase.Signals.TryRemoveItems removeItems,
            TutorialManager tutorialManager,
            StopTrainingManager stopTrainingManager,
            Adrvertise.AnalyticsRaft analyticsRaft)
        {
            _view = view;
            _stationManager = stationManager;
            _processesManager = processesManager;
            _localizationManager = localizationManager;
            _tutorialManager = tutorialManager;
            _stopTrainingManager = stopTrainingManager;
            _questStart = questStart;
            _quests = quests;
            _container = container;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _addItem = addItem;
            _updateTree = updateTree;
            _dublonSignals = dublonSignals;
            _recipeSelect = recipeSelect;
            _recipeReset = recipeReset;
            _onBack = onBack;
            _playerStatus = playerStatus;
            _data = data;
            _advertise = advertise;
            _onConsume = onConsume;    
            _radarManager = radarManager;
            _questStart.QuestStepStart.Listen(OnQuestStart);
            _removeItems = removeItems;
            _analyticsRaft = analyticsRaft;
        }

        public string Uid
        {
            get { return "StationUpgradable"; }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Snapshots the station that is current at attach time. Switching stations needs a new
            // Attach and Listen.
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // SetRecipe is unsubscribed in Unlisten, so a recipe choice reaches only the open
            // panel.
            _recipeSelect.Listen(SetRecipe);

            // The first Step refresh happens half a second after opening.
            _nextTimeToUpdate = Time.time + _updatePeriod;

            // Must run before anything below, because _level and the slot arrays are read right
            // after it.
            SetData();

            var title = _localizationManager.Get("Station.Manufacture", _instance.Name);
            var upgradeCaption = _localizationManager.Get("Crafting.Level");
            // The level label is one-based. For example, stored level 0 shows as level 1.
            upgradeCaption = string.Format(upgradeCaption, _level.Value + 1);
            _view.Listen(title, OnCollect, OnBack, OnCook, OnBuy, OnFirstBuy, OnSpeedUp, OnUpgradeEnabled, OnUpgradeDisabled, upgradeCaption);
            _view.ContainerListen(null, null, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            Refresh();

            RefreshSlots();
            RefreshUpgradePanel();
            RefreshSpeedUps();
            ActivateSlots();

            // _costs must be filled before GetCost reads it for the label.
            SetCosts();
            // The cost label is in first-buy mode until the first slot was bought for a video.
            _isFirstBuy = !_data.GetBool("firstBuy");
            _view.SetCostBuyCells(GetCost(), _isFirstBuy);

            // Highlights the button when the last quest step seen was a build-in-station step.
            _view.FocusButton(_flashing);
        }

        public void Unlisten()
        {
            // Mirrors Listen: the recipe callback and both storage subscriptions are released.
            _recipeSelect.Unlisten(SetRecipe);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Polled repeatedly. Work is throttled to one pass per _updatePeriod seconds of game time,
        /// while timers use wall-clock ticks from DateTime.Now.
        /// </summary>
        public void Step()
        {

            if (Time.time < _nextTimeToUpdate)
                return;
            _nextTimeToUpdate = Time.time + _updatePeriod;

            for (int i = 0; i < _cellConditions.Length; i++)
            {
                // Ready slots keep blinking until collected.
                if (_cellConditions[i].Value == 3)
                {
                    _view.SetBlink(i, true);

                    continue;
                }

                if (_cellConditions[i].Value == 2)
                {
                    // Remaining ticks = duration minus ticks elapsed since the start timestamp.
                    // For example, a 60 s recipe (600,000,000 ticks) started 20 s ago leaves 40 s.
                    var delta = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (delta <= 0)
                    {
                        // The condition is set before RefreshSlot so the view draws the ready
                        // state. The duration is zeroed so ProcessesCount stops counting this
                        // slot.
                        _cellConditions[i].Value = 3;

                        RefreshSlot(i);

                        _updateTree.Fire();

                        _cellDurations[i].Value = 0;

                        continue;
                    }

                    // Integer division truncates, so 40.9 s left shows as 40.
                    int seconds = (int) (delta / TimeSpan.TicksPerSecond);
                    _view.SetTimer(i, seconds);
                    // The dublon price of a speed-up is recomputed from the remaining seconds on
                    // every pass.
                    _speedUpCost[i] = Plugins.Extensions.Acme.Utils.Cost.GetInt(seconds);
                }

                // Reached by every slot that is not ready, including cooking slots that are still
                // running.
                _view.SetBlink(i, false);
            }
        }

        /// <summary>
        /// Copies at most three station costs into _costs[1..3]. Missing entries become 0, and
        /// extra entries are ignored.
        /// </summary>
        private void SetCosts()
        {
            _costs[0] = 0;
            for (int j = 0; j < 3; j++)
            {
                if (j < _instance.Costs.Length)
                    _costs[j + 1] = _instance.Costs[j];
                else
                    _costs[j + 1] = 0;
            }
        }

        /// <summary>
        /// busyCells counts buyable slots (0). allCells counts every slot that is not hidden. Their
        /// difference is the number of owned slots. For example, states [1,0,0,-1] give 3 - 2 = 1,
        /// so the price is _costs[1], the station's first cost.
        /// </summary>
        private int GetCost()
        {
            int busyCells = 0;
            int allCells = 0;
            foreach (var cell in _cellConditions)
            {
                if (cell.Value == 0)
                    busyCells++;
                if (cell.Value != -1)
                    allCells++;
            }
            return _costs[allCells - busyCells];
        }

        /// <summary>
        /// Hidden slots (-1) are deactivated in the view; all other slots are shown.
        /// </summary>
        private void ActivateSlots()
        {
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                bool active = _cellConditions[i].Value != -1;
                _view.ActivateSlot(i, active);
            }
        }

        /// <summary>
        /// Rebuilt on each Listen. Each output cell holding a thing gets the SpeedUpTime of the
        /// first recipe whose first result is that thing. Cells with no item or no matching recipe
        /// keep 0.
        /// </summary>
        private void RefreshSpeedUps()
        {
            _speedUpVideos = new int[4];

            for (int i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (_instance.StorageOutput.Cells[i].Thing == null)
                    continue;

                var recipe = _instance.Recipes.FirstOrDefault(r =>
                    r.Result[0].Item == _instance.StorageOutput.Cells[i].Thing);

                if (recipe == null)
                    continue;
                _speedUpVideos[i] = recipe.SpeedUpTime;
            }
        }

        /// <summary>
        /// Redraws both storages and then the recipe area.
        /// </summary>
        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);

            RefreshPanel();
        }

        /// <summary>
        /// When no slot is free but one can be bought, the unlock prompt replaces the recipe area.
        /// </summary>
        private void RefreshPanel()
        {
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }

            if (_instance.Manufacture.Recipe == null)
            {
                _view.ResetRecipe();
            }
            else
            {
                var recipe = _instance.Manufacture.Recipe;
                _view.SetRecipe(recipe, _container, GetButtonText(recipe));
            }
        }

        /// <summary>
        /// The recipe is stored on the station even when the unlock prompt is shown instead, so
        /// OnCook can use it once a slot is freed.
        /// </summary>
        private void SetRecipe(StationRecipe recipe)
        {
            _instance.Manufacture.Recipe = recipe;
            if (IsEnableToUnlock())
            {
                _view.ShowOpenNewSlot();
                return;
            }
            _view.SetRecipe(recipe, _container, GetButtonText(recipe));
            _updateTree.Fire();
        }

        /// <summary>
        /// Region results get the unlock caption, and everything else gets the make caption. Both
        /// are upper-cased.
        /// </summary>
        private string GetButtonText(StationRecipe recipe)
        {
            string text = string.Empty;
            if (recipe.Result[0].Item.Kind == ThingClass.Region)
                text = _localizationManager.Get("Crafting.Unlock");
            else
                text = _localizationManager.Get("Buttons.Make");
            text = text.ToUpper();
            return text;
        }
        
        /// <summary>
        /// True only when no slot is free (1) and at least one is buyable (0). For example, states
        /// [2,3,0,-1] return true.
        /// </summary>
        private bool IsEnableToUnlock()
        {
            bool result = false;
            var index = FindEmpty();
            var nextCondition = _cellConditions.FirstOrDefault(c => c.Value == 0);
            bool hasNext = nextCondition != null;
            if (index == -1 && hasNext)
                result = true;

            return result;
        }

        /// <summary>
        /// Routing order: region results, then food or water, then the shared container. Each
        /// handler that returns true has already dealt with the cell.
        /// </summary>
        private void OnCollect(int index)
        {
            var cell = _instance.StorageOutput.Cells[index];
            if (cell.Thing == null)
                return;
            // Проверяем на регионы
            if (OnExtendRegion(cell, index))
            {
                return;
            }

            // Проверяем на еду или воду
            if (OnExtendFood(cell, index))
            {
                return;
            }

            // Если ничего не подошло - проверяем общий контейнер
            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {

                // The popup gets OnExtend as its action, so the item is added only from the popup.
                _transitions.NotEnoughSpaceOpen.Fire(
                    new Action[]
                    {
                        () => OnExtend(cell, index)
                    });
                return;
            }
            OnExtend(cell, index);
        }
        
        /// <summary>
        /// Adds the full cell quantity to the shared container before the slot is cleared.
        /// </summary>
        private void OnExtend(Containers.Models.Cell cell, int index)
        {
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
            OnExtendBase(cell, index);
        }

        
        /// <summary>
        /// Regions are opened directly rather than stored. Consume 0 suppresses the hint bubble.
        /// </summary>
        private bool OnExtendRegion(Containers.Models.Cell cell, int index)
        {
            if (cell.Thing.Kind != ThingClass.Region)
            {
                return false;
            }
            OpenRegion(cell.Thing.Uid.Uid);
            OnExtendBase(cell, index, 0);
            return true;
        }

        /// <summary>
        /// Fires the back signal before marking the region open on the radar.
        /// </summary>
        private void OpenRegion(string region)
        {
            Debug.Log("[StationUpgradableManager] Open Region --- " + region);
            _onBack.Fire();
            _radarManager.SetRegionOpen(region);
        }

        /// <summary>
        /// Food raises hunger and water raises thirst by the item's OnConsume value per unit. Any
        /// other kind returns false.
        /// </summary>
        private bool OnExtendFood(Containers.Models.Cell cell, int index)
        {
            string storageName;
            int consume;
            Save.Models.Status status;
            if (cell.Thing.Kind == ThingClass.Food)
            {
                storageName = "FoodStorage";
                status = _playerStatus.Hunger;
                consume = cell.Thing.OnConsume.Hunger;
            }
            else if (cell.Thing.Kind == ThingClass.Water)
            {
                storageName = "WaterStorage";
                status = _playerStatus.Thirst;
                consume = cell.Thing.OnConsume.Thirst;
            }
            else
            {
                return false;
            }
            // Fires for the item whether or not the status is already at maximum.
            _onConsume.Fire(cell.Thing);
            // At maximum the cell is left untouched and the player is routed instead: to upgrade
            // the storage if its Level entry is below its upgrade count, to an alert if it is
            // fully upgraded, or to building one if none exists. True is still returned so
            // OnCollect stops.
            if (status.IsMaximum)
            {
                var instance = _stationManager.FindStatusStorage(storageName);
                if (instance != null)
                {
                    var level = instance.Data.First(l => l.Key.Equals("Level")).Value;
                    if (level < instance.Upgrades.Length)
                    {
                        _transitions.GoToStatusStorage.Fire(storageName);
                    }
                    else
                    {
                        _transitions.Alert.Fire("Full" + storageName);
                    }
                    
                }
                else
                {
                    _transitions.BuildStatusStorage.Fire(storageName);
                }
                return true;
            }

            // For example, 3 units with a hunger value of 10 add 30, and the hint shows "+30".
            status.SetValue(status.Value + cell.Quantity * consume);
            OnExtendBase(cell, index, consume);
            return true;
        }

        /// <summary>
        /// Shared tail of every collection path. It records analytics and statistics, shows a "+N"
        /// hint when consume is nonzero (N = quantity × consume), empties the cell and frees the
        /// slot.
        /// </summary>
        private void OnExtendBase(Containers.Models.Cell cell, int index, int consume = 1)
        {
            var itemUid = cell.Thing.Uid;
            _analyticsRaft.OnCraftResources(itemUid.ToString());

            string statisticsEvent = _instance.Name + ".Take.";
            if (_instance.Name.Equals("FishNet") || _instance.Name.Equals("RainCatcher"))
            {
                // For FishNet and RainCatcher, the event names the first ingredient of the recipe
                // whose first result is the collected item. That recipe must exist.
                statisticsEvent += _instance.Recipes.First(r => r.Result[0].Thing.Uid == cell.Thing.Uid.Uid)
                    .Consume[0].Thing.Uid;
            }
            else
            {
                statisticsEvent += itemUid;
            }
            
            _statisticsInc.Fire(statisticsEvent);
            Debug.Log("[StationUPgradableManager] OnExtendBase StatisticsInc" + statisticsEvent);
            if (consume != 0 )
            {
                var hint = "+" + cell.Quantity * consume;
                var icon = cell.Thing.Icon;
                _view.ShowHint(index, hint, icon);
            }
                
            
            // The cell is emptied and the output storage notified before the slot returns to free
            // (1). SetNext then picks the next slot to track.
            cell.Reset();
            _instance.StorageOutput.Fire();
            _cellConditions[index].Value = 1;

            RefreshSlot(index);
            Refresh();
            SetNext();
        }

        /// <summary>
        /// Clears the selected recipe both through the reset signal and on the station itself.
        /// </summary>
        private void OnBack()
        {
            _recipeReset.Fire();

            _instance.Manufacture.Recipe = null;
            
            Refresh();
            _updateTree.Fire();
        }

        /// <summary>
        /// Cooking needs a free slot. Without one, GetCondition chooses the alert in priority
        /// order: buyable, then ready, then in progress.
        /// </summary>
        private void OnCook()
        {
            var index = FindEmpty();

            if (index == -1)
            {
                var condition = GetCondition();
                switch (condition)
                {
                    case Condition.CanBuy:
                        ShowPopup("CanBuySlot");
                        break;
                    case Condition.CanTake:
                        ShowPopup("CanTakeItem");
                        break;
                    case Condition.InProgress:
                        ShowPopup("ItemInProgress");
                        break;
                }
                return;
            }
            // Stored before the asynchronous ingredient check, because OnEnoughIngredients fills
            // this slot.
            _index = index;
            // The ingredient request runs OnEnoughIngredients through OnEnough.
            var data = new ItemsPurchase.ItemsPurchaseManager.IngredientData {Ingredients = _instance.Manufacture.Recipe.Consume, OnEnough = OnEnoughIngredients, Placement = "buy.ingridients.station"};
            _removeItems.Fire(data);
        }

        /// <summary>
        /// The global process limit is checked only when this station has no running timers.
        /// RefreshProcessesOnCook keeps at most one global process per station, so an extra slot
        /// here adds none.
        /// </summary>
        private void OnEnoughIngredients()
        {
            if (ProcessesCount() == 0)
            {
                if (_processesManager.IsLimit())
                {
                    _processesManager.ShowNeedMore();
                    return;
                }
            }
            var recipe = _instance.Manufacture.Recipe;
            if (recipe.Result[0].Item.Kind == ThingClass.Region)
            {
                // Проверяем получаемый регион на активность
                // Если он активный - показываем попап
                
                var region = recipe.Result[0].Item.Uid.Uid;
                // A region already in progress blocks a new one while output cell 0 holds an item.
                // If that cell is empty, the radar is cleared and cooking goes on.
                if (_radarManager.RegionInProgress(region))
                {
                    if (_instance.StorageOutput.Cells[0].Thing == null)
                        _radarManager.Clear();
                    else
                    {
                        _transitions.Alert.Fire("RegionInProgress");
                        return;
                    }
                }
                // Отмечаем регион, как активный
                _radarManager.SetRegionInProgress(region);
            }

            // Counts toward the next upgrade before the progress bar is redrawn.
            _processCount.Value++;
            RefreshUpgradePanel();

            // The result is placed in the cell at once. Condition 2 keeps it from being taken
            // until Step marks it ready.
            _instance.StorageOutput.Cells[_index].Set(recipe.Result[0].Item, recipe.Result[0].Amount, 0);
            _cellConditions[_index].Value = 2;
            int duration = recipe.Duration;
            
            string statisticsEvent = _instance.Name + ".Cook.";
            if (_instance.Name.Equals("FishNet") || _instance.Name.Equals("RainCatcher"))
            {
                statisticsEvent += recipe.Consume[0].Thing.Uid;
            }
            else
            {
                statisticsEvent += recipe.Result[0].Thing.Uid;
            }
            _statisticsInc.Fire(statisticsEvent);
            Debug.Log("[StationUPgradableManager] OnCook StatisticsInc " + statisticsEvent);

            // Each ingredient amount is removed from the shared container here.
            foreach (var entry in recipe.Consume)
            {
                _container.Remove(entry.Thing, entry.Amount);
            }

            // Duration is stored in ticks, and the start is the current wall-clock tick. For
            // example, a 30 s recipe stores 300,000,000.
            _cellDurations[_index].Value = duration * TimeSpan.TicksPerSecond;
            _cellTimestamps[_index].Value = DateTime.Now.Ticks;
            _speedUpVideos[_index] = recipe.SpeedUpTime;

            // The selection is cleared, so every cook needs a fresh recipe choice.
            _instance.Manufacture.Recipe = null;
            _recipeReset.Fire();

            // Must follow the duration and timestamp writes, because process bookkeeping reads
            // both.
            RefreshProcessesOnCook(_index);

            Refresh();
            RefreshSlot(_index);
            SetNext();
            _updateTree.Fire();
        }

        /// <summary>
        /// The price is computed when the slot is tapped. OnBuyForMoney runs only after a
        /// successful deduction.
        /// </summary>
        private void OnBuy(int index)
        {
            _index = index;

            _dublonSignals.DublonSubtract.Fire(GetCost(), OnBuyForMoney, null, _instance.Name + ".buy_craft_cell");
        }

        /// <summary>
        /// Opens a yes/no popup. Only a yes answer leads to the video.
        /// </summary>
        private void OnFirstBuy(int index)
        {
            _index = index;
            _isFirstBuy = true;
            var data = new YesNoPopupManager.Data()
            {
                Uid = "ProductionSlot",
                OnYes = ShowVideo
            };

            _transitions.YesVideo.Fire(data);
            return;
        }

        /// <summary>
        /// The persisted first-buy flag is set before the video result is known. The label
        /// therefore leaves first-buy mode whatever the result.
        /// </summary>
        private void ShowVideo()
        {
            _data.SetBool("firstBuy", true);
            _isFirstBuy = false;
            _advertise.ShowVideo("OpenFirstSlot", OnEnoughOnBuy, _instance.Name);
        }

        /// <summary>
        /// Reuses the video-result path with a success result, so both payment kinds unlock the
        /// slot the same way.
        /// </summary>
        private void OnBuyForMoney()
        {
            OnEnoughOnBuy(Advertising.Enums.Result.Success);
        }

        private void OnEnoughOnBuy(Advertising.Enums.Result result)
        {
            if (result != Advertising.Enums.Result.Success)
                return;

            // The bought slot becomes free (1), and the cost label moves on to the next slot's
            // price.
            _cellConditions[_index].Value = 1;

            Refresh();
            RefreshSlot(_index);
            _view.SetCostBuyCells(GetCost(), _isFirstBuy);
        }

        /// <summary>
        /// During the Quest2 and Quest5 tutorials the dublon price is 0 and the video action does
        /// nothing.
        /// </summary>
        private void OnSpeedUp(int index)
        {
            _index = index;

            int speedUpCost = 0;
            Action onVideo = () => { };

            if (_tutorialManager.CurrentTutorialName() != "Quest2" &&
                _tutorialManager.CurrentTutorialName() != "Quest5")
            {
                speedUpCost = _speedUpCost[_index];
                onVideo = OnSpeedUpVideo;
            }

            var delta = _cellDurations[_index].Value - (DateTime.Now.Ticks - _cellTimestamps[_index].Value);
            int seconds = (int) (delta / TimeSpan.TicksPerSecond);
            // The video shortens the timer by the smaller of the remaining time and SpeedUpTime.
            // For example, 90 s left with a SpeedUpTime of 60 shows "- " followed by 60 s
            // formatted.
            int videoSpeedUp = seconds < _speedUpVideos[_index] ? seconds : _speedUpVideos[_index];
            var videoSpeedUpSecons = string.Format("- {0}", Acme.Utils.TimeUtil.GetHDSFromSecons(videoSpeedUp));

            var data = new SpeedUpPopupManager.Data()
            {
                DublonsCost = speedUpCost,
                VideoSpeedUp = videoSpeedUpSecons,
                OnDublons = () => OnSpeedUpDublons(speedUpCost),
                OnVideo = onVideo,
                RemainingTime = seconds,
            };

            _transitions.SpeedUpPopup.Fire(data);
            _updateTree.Fire();
        }

        private void OnSpeedUpDublons(int cost)
        {
            _dublonSignals.DublonSubtract.Fire(cost,
                () =>
                {
                    // The remaining time is recomputed at payment, not at popup time, because the
                    // timer kept running while the popup was open; it is passed in whole seconds,
                    // rounded up, so the paid speed-up ends the timer.
                    long remainingTicksSpeedUp = _cellDurations[_index].Value -
                                                 (DateTime.Now.Ticks - _cellTimestamps[_index].Value);
                    OnEnoughOnSpeedUp((remainingTicksSpeedUp + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond);
                },
                null, _instance.Name + ".speedup_craft_cell");
        }

        private void OnSpeedUpVideo()
        {
            // The video is tagged with the uid of the item being cooked in the slot.
            string subname = _instance.StorageOutput.Cells[_index].Thing.Uid.Uid;
            _advertise.ShowVideo("speedup.station.craft", res =>
            {
                if (res != Advertising.Enums.Result.Success)
                    return;

                // Passes the full SpeedUpTime even when it exceeds the remaining time.
                // OnEnoughOnSpeedUp then finds the end passed and marks the slot ready.
                OnEnoughOnSpeedUp(_speedUpVideos[_index]);
            }, subname);
        }

        /// <summary>
        /// RefreshProcessesOnSpeedUp shortens the slot's duration, which moves its end earlier. For
        /// example, a 120 s recipe 50 s in, sped up by 70 s, ends now and becomes ready with its
        /// duration zeroed.
        /// </summary>
        private void OnEnoughOnSpeedUp(long speedUpSecons)
        {
            RefreshProcessesOnSpeedUp(_index, speedUpSecons);

            if (DateTime.Now.Ticks >= _cellDurations[_index].Value + _cellTimestamps[_index].Value)
            {
                _cellConditions[_index].Value = 3;
                _cellDurations[_index].Value = 0;

                SetNext();
            }

            string statisticsEvent = _instance.Name + ".SpeedUp.";
            if (_instance.Name.Equals("FishNet") || _instance.Name.Equals("RainCatcher"))
            {
                statisticsEvent += _instance.Recipes
                    .First(r => r.Result[0].Thing.Uid == _instance.StorageOutput.Cells[_index].Thing.Uid.Uid)
                    .Consume[0].Thing.Uid;
            }
            else
            {
                statisticsEvent += _instance.StorageOutput.Cells[_index].Thing.Uid;
            }
            _statisticsInc.Fire(statisticsEvent);

            RefreshSlot(_index);

            _onBack.Fire();
            _updateTree.Fire();
        }

        /// <summary>
        /// Opens the alert popup with the given key.
        /// </summary>
        private void ShowPopup(string key)
        {
            _transitions.Alert.Fire(key);
        }

        /// <summary>
        /// Exactly four entries whose key contains "Cell" are required; any other count throws.
        /// </summary>
        private void RefreshSlots()
        {
            if (_cellConditions.Length != 4)
            {
                throw new Exception("[StationUpgradableMananger] RefreshSlots - длина массива задана неправильно!");
            }
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                RefreshSlot(i);
            }
        }

        private void RefreshSlot(int index)
        {
            // Uses Unity's object truth test, so a destroyed view also fails it.
            if (!_view)
            {
                Debug.LogErrorFormat("[{0}] can't refresh slot cauze _view == null", GetType());
                return;
            }
            if (_cellConditions.Length <= index || _cellConditions[index] == null)
            {
                Debug.LogErrorFormat("[{0}] can't refresh slot cauze index in _cellConditions not right. index = {1}, _cellConditions.L={2}", GetType(), index, _cellConditions.Length);
                return;
            }
            int condition = (int)_cellConditions[index].Value;
            _view.RefreshSlot(index, condition);

            // Free and buyable slots clear their item. Cooking and ready slots show the item, with
            // a video caption for regions and the take caption otherwise.
            switch (condition)
            {
                case 0:
                case 1:
                    _view.ResetItem(index);
                    break;
                case 2:
                case 3:
                    var cell = _instance.StorageOutput.Cells[index];
                    if (cell == null)
                    {
                        return;
                    }
                    string buttonText;
                    if (cell.Thing.Kind == ThingClass.Region)
                        buttonText = _localizationManager.Get("Station.Chest.VideoSmall").ToUpper();
                    else
                        buttonText = _localizationManager.Get("Buttons.Take").ToUpper();
                    _view.SetItem(index, cell.Thing, cell.Quantity, buttonText);
                    break;
            }
        }

        /// <summary>
        /// Keeps this station's single global process tied to its longest remaining timer. A sole
        /// timer starts a process. A new slot that becomes the longest replaces the process of the
        /// old longest, which is now second. Otherwise nothing changes.
        /// </summary>
        private void RefreshProcessesOnCook(int index)
        {
            if (ProcessesCount() == 1)
                StartProcess(index);
            else
            {
                var maxIndex = FindByOrded(0);
                D.Plain("Max = " + maxIndex).Green.Log();
                if (index == maxIndex)
                {
                    var secondIndex = FindByOrded(1);
                    D.Plain("Second = " + secondIndex).Green.Log();
                    DeleteProcess(secondIndex);
                    StartProcess(maxIndex);
                }
            }
        }
        
        /// <summary>
        /// Each global process is removed before the duration is shortened. RemoveProcessByTime
        /// matches on the remaining seconds that StartProcess registered, so removing it after the
        /// change would pass a different value.
        /// </summary>
        private void RefreshProcessesOnSpeedUp(int index, long speedUpSeconds)
        {
            // This branch is taken when the speed-up reaches the slot's end. No process is
            // restarted for this slot, because OnEnoughOnSpeedUp then marks it ready.
            if (DateTime.Now.Ticks + speedUpSeconds * TimeSpan.TicksPerSecond >=
                _cellTimestamps[index].Value + _cellDurations[index].Value)
            {
                if (ProcessesCount() == 1)
                {
                    DeleteProcess(index);
                    _cellDurations[index].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;
                }
                else
                {
                    var maxIndex = FindByOrded(0);
                    D.Plain("Max = " + maxIndex).Green.Log();
                    if (index == maxIndex)
                    {
                        DeleteProcess(maxIndex);
                        _cellDurations[index].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;

                        // Rank 0 is taken again after shortening, so it yields the new longest
                        // slot.
                        var secondIndex = FindByOrded(0);
                        D.Plain("Second = " + secondIndex).Green.Log();
                        StartProcess(secondIndex);
                    }
                    else
                    {
                        _cellDurations[index].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;
                    }
                }
            }
            else
            {
                // The timer survives the speed-up, so its process is re-registered with the
                // shortened remaining time.
                if (ProcessesCount() == 1)
                {
                    DeleteProcess(index);
                    _cellDurations[index].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;

                    StartProcess(index);
                }
                else
                {
                    var maxIndex = FindByOrded(0);
                    D.Plain("Max = " + maxIndex).Green.Log();
                    if (index == maxIndex)
                    {
                        DeleteProcess(maxIndex);
                        _cellDurations[maxIndex].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;

                        var secondIndex = FindByOrded(0);

                        D.Plain("Second = " + secondIndex).Green.Log();
                        StartProcess(secondIndex);
                    }
                    else
                    {
                        _cellDurations[index].Value -= speedUpSeconds * TimeSpan.TicksPerSecond;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the slot whose remaining ticks rank index-th from the largest. Slots that are
        /// not cooking have zero or negative values. Equal values resolve to the lowest slot. For
        /// example, remaining [10,40,-5,20] with index 1 gives 20, so slot 3.
        /// </summary>
        private int FindByOrded(int index)
        {
            var remainings = new long[_cellDurations.Length];
            for (int i = 0; i < remainings.Length; i++)
            {
                remainings[i] = _cellDurations[i].Value - (DateTime.Now.Ticks - _cellTimestamps[i].Value);
            }

            var value = remainings.OrderByDescending(d => d).ToArray()[index];

            for (int i = 0; i < remainings.Length; i++)
                if (remainings[i] == value)
                    return i;

            return -1;
        }

        private void StartProcess(int index)
        {
            var remaining = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            // Remaining ticks are truncated to whole seconds.
            _processesManager.StartProcess(remaining / TimeSpan.TicksPerSecond);
        }

        private void DeleteProcess(int index)
        {
            var remaining = _cellDurations[index].Value - (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            _processesManager.RemoveProcessByTime(remaining / TimeSpan.TicksPerSecond);
        }

        private int ProcessesCount()
        {
            // Counts cooking slots, since finishing and speed-up completion both zero the
            // duration.
            return _cellDurations.Count(t => t.Value != 0);
        }

        /// <summary>
        /// First free slot (1), or -1 if there is none.
        /// </summary>
        private int FindEmpty()
        {
            var index = -1;
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 1)
                {
                    index = i;
                    break;
                }
            }
            
            return index;
        }

        private Condition GetCondition()
        {
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 0)
                    return Condition.CanBuy;
            }

            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                    return Condition.CanTake;
            }

            return Condition.InProgress;
        }

        /// <summary>
        /// Keys are matched by substring, so every entry whose key contains "Cell", "Timestamp" or
        /// "Duration" joins its array. The order of the station's Data fixes the slot order.
        /// </summary>
        private void SetData()
        {
            _cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            _cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            _cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            _recipe = _instance.Data.FirstOrDefault(d => d.Key.Equals("Recipie"));
            _processCount = _instance.Data.FirstOrDefault(d => d.Key.Equals("ProcessCount"));
            _level = _instance.Data.FirstOrDefault(d => d.Key.Equals("Level"));
        }

        /// <summary>
        /// Stores the first ready slot if any. Otherwise it stores the cooking slot with the least
        /// remaining time, or -1 when nothing is cooking.
        /// </summary>
        private void SetNext()
        {
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _recipe.Value = i;
                    return;
                }
            }

            long minRemaining = long.MaxValue;
            int minRemainingIndex = -1;
            for (int i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 2)
                {
                    long remaining = _cellDurations[i].Value -
                                     (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (remaining < minRemaining)
                    {
                        minRemaining = remaining;
                        minRemainingIndex = i;
                    }
                }
            }

            _recipe.Value = minRemainingIndex;
        }

        private void RefreshUpgradePanel()
        {
            // Upgrades at Level 1 are excluded, and one is added for the starting level. For
            // example, upgrade levels {1,2,3} give 3 levels, so stored level 2 shows maximum.
            var upgradeLength = _instance.Upgrades.Count(p => p.Level != 1) + 1; //+ начальный уровень
            
            if (_level.Value + 1 >= upgradeLength)
            {
                _view.SetMaxLevel();
            }
            else
            {
                // For example, 5 processes toward an upgrade needing 20 shows 0.25.
                float progress = (float)_processCount.Value / _instance.Upgrades[_level.Value].ProcessCount;
                _view.SetProgress(progress);
            }
            
            var upgradeText = _localizationManager.Get("Crafting.Level");
            // Shows the current and next level, both one-based.
            _view.SetLevel(string.Format(upgradeText, _level.Value + 1), string.Format(upgradeText, _level.Value + 2));
        }

        private void OnUpgradeEnabled()
        {
            // Fires the back signal before opening the station-upgrade crafting window.
            _onBack.Fire();
             _transitions.Craft.Fire("UprgadeStation");
        }

        private void OnUpgradeDisabled()
        {
            // The message is built before the lookup so the log carries the station, key and
            // level. Any exception here is logged and not rethrown.
            var message = string.Empty;
            try
            {
                message += string.Format("[{0}] in station='{1}' can't get in Upgrades {2}.{3}", GetType(), _instance.Name, _level.Key, _level.Value);
                _transitions.UpgradeForDublons.Fire(_instance.Upgrades[_level.Value].Dublons);
            }
            catch (Exception e)
            {
                Debug.LogError(message + "\n\n" + e.Message);
            }
        }
        
        /// <summary>
        /// _flashing becomes true only when training is not stopped, the quest exists, the step is
        /// in range, its type is BuildInStation and its parameter has at least two comma-separated
        /// parts.
        /// </summary>
        private void OnQuestStart(string questName, int step)
        {
            if (_stopTrainingManager.IsStop)
            {
                _flashing = false;
                return;
            }
            var quest = _quests.Get(questName);
            if (quest == null || step >= quest.QuestTypes.Count || quest.QuestTypes[step].Type != Quest.Type.BuildInStation)
            {
                _flashing = false;
                return;
            }
            string[] parameters = quest.QuestTypes[step].Parameter.Split(new[] {','});
            if (parameters.Length < 2)
            {
                _flashing = false;
                return;
            }
            _flashing = true;
        }

        /// <summary>
        /// Signals that open the popups and windows this panel uses, each created from the windows
        /// controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpaceOpen;
            public readonly OpenSignal<GoToStatusStoragePopupManager, string> GoToStatusStorage;
            public readonly OpenSignal<BuildStatusStoragePopupManager, string> BuildStatusStorage;
            public readonly OpenSignal<CraftUpgradableManager, string> Craft;
            public readonly OpenSignal<UpgradeForDublonsManager, int> UpgradeForDublons;
            public readonly OpenSignal<SpeedUpPopupManager, SpeedUpPopupManager.Data> SpeedUpPopup;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesVideo;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, Action[]>();
                Craft = window.Window<CraftUpgradableManager, string>();
                UpgradeForDublons = window.Window<UpgradeForDublonsManager, int>();
                GoToStatusStorage = window.Window<GoToStatusStoragePopupManager, string>();
                BuildStatusStorage = window.Window<BuildStatusStoragePopupManager, string>();
                SpeedUpPopup = window.Window<SpeedUpPopupManager, SpeedUpPopupManager.Data>();
                YesVideo = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }

        /// <summary>
        /// Member order matches GetCondition's priority: buyable first, then ready, then in
        /// progress.
        /// </summary>
        private enum Condition
        {
            CanBuy = 0,
            CanTake,
            InProgress
        }
    }
}
