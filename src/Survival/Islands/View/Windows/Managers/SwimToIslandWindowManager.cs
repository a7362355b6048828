/*
 * Popup that confirms sailing to an island, showing its name, picture, food, water and time cost,
 * and up to four possible trophies. SetIslandManager must run before SetDescription or a swim
 * press, since both read the island's model. Swimming asks TryRemoveStatus to check food and
 * water. Only when it reports enough does OnStatusesEnough close the popup, destroy every enemy
 * manager, deduct hunger and thirst, mark the model as moving and start the voyage for the cost's
 * time. Trophies are derived from the island's drop containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using ItemsPurchase;
using ItemsPurchase.Signals;
using ModestTree;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Survival.Models;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class SwimToIslandWindowManager : AbstractWindowManager, IPopUp
    {
        private readonly SwimToIslandWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly Survival.Models.DropContainers _dropContainers;
        private readonly IslandPrefabs _islands;
        private readonly EnemyFabric _enemyFabric;
        private readonly IslandRequired _islandRequired;
        private readonly PlayerStatus _playerStatus;
        private readonly TryRemoveStatus _removeStatus;
        private readonly HudControlsManager _hudControlsManager;

        /// <summary>
        /// The island being offered, set through SetIslandManager and read by the description, swim
        /// and trophy code.
        /// </summary>
        private IslandManager _island;
        
        private OpenSignal<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model> _needWaterWindowManager;

        public SwimToIslandWindowManager(SwimToIslandWindow view, OnBack onBack, 
            LocalizationManager localizationManager,
            IslandPrefabs islands,
            EnemyFabric enemyFabric,
            IslandRequired islandRequired,
            PlayerStatus playerStatus,
            Survival.Models.DropContainers dropContainers,
            TryRemoveStatus removeStatus,
            HudControlsManager hudControlsManager) 
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _dropContainers = dropContainers;
            _islands = islands;
            _enemyFabric = enemyFabric;
            _islandRequired = islandRequired;
            _playerStatus = playerStatus;
            _removeStatus = removeStatus;
            _hudControlsManager = hudControlsManager;
        }

        public override void Show()
        {
            base.Show();
            // Stops the HUD map button from flashing once this popup is visible.
            _hudControlsManager.HideMapButtonFlash();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnSwim);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void SetIslandManager(IslandManager island)
        {
            _island = island;
        }

        public void SetParameters(IslandRequiredModel.CostModel cost)
        {
            _view.SetCost(cost);
        }

        public void SetDescription(string desc)
        {
            var island = _island.GetModel();
            _view.SetHeader(_localizationManager.Get("Islands", desc));
            _view.SetIcon(_islands.GetPicture(island.IslandType));
            // Container uids become up to four trophy uids, then items from IslandPrefabs, then
            // icon and background names for the view.
            var cells = GetTrophiesFromContainers(island.Containers);
            var items = _islands.GetItems(cells);
            GetIcons(items, out var icons, out var backgrounds);
            _view.SetTrophies(icons, backgrounds, items);
        }

        private void GetIcons(Things.Models.Item[] items, out string[] icons, out string[] backgrounds)
        {
            // Fixed at four slots to match the trophies array, and slots past items.Length stay
            // null.
            icons = new string[4];
            backgrounds = new string[4];
            for (int i = 0; i < items.Length; i++)
            {
                // "Nothing" entries show a placeholder icon and the default background instead of
                // the item's own art.
                if (items[i].Uid.Uid == "Nothing")
                {
                    icons[i] = "unknown_cell_02";
                    backgrounds[i] = "rectangle_21";
                }
                else
                {
                    icons[i] = items[i].Icon;
                    // An item with no background of its own falls back to the default rectangle.
                    backgrounds[i] = string.IsNullOrEmpty(items[i].BackgroundIcon) ? "rectangle_21" : items[i].BackgroundIcon;
                }
            }
        }

        private void OnSwim()
        {
            // Does nothing unless the island reports IsNorm.
            if (!_island.IsNorm())
            {
                return;
            }
            var model = _island.GetModel();
            var cost = _islandRequired.GetCost(model.Index);
            // Food cost goes in HValue and water cost in TValue. The callback captures model and
            // cost, so the later deduction uses the values priced here.
            var data = new ItemsPurchaseManager.StatusData
            {
                HValue = cost.Food,
                TValue = cost.Water,
                OnEnough = () => OnStatusesEnough(model, cost),
                Placement = "buy.ingridients.swimToIsland"
            };
            // The purchase side decides whether the statuses suffice, with Placement tagging this
            // source, and this manager acts only through OnEnough.
            _removeStatus.Fire(data);
        }

        private void OnStatusesEnough(IslandModel model, IslandRequiredModel.CostModel cost)
        {
            OnClose();
            // All enemies are removed before the player's stats change and the voyage starts.
            foreach (var manager in _enemyFabric.GetManagers())
            {
                manager.Value.Destroy();
            }

            // Costs are applied as negative changes, e.g. Food 20 and Water 15 lower hunger by 20
            // and thirst by 15.
            _playerStatus.Hunger.Change(-cost.Food);
            _playerStatus.Thirst.Change(-cost.Water);
            model.InMoving = true;
            _island.MovingToIsland(cost.Time);
        }

        private string[] GetTrophiesFromContainers(List<DropContainersForIsland> dropContainersForIsland)
        {
            var trophies = new string[4];
            // Maps each item uid to a summed weight, but only the keys decide which trophies
            // appear.
            Dictionary<string, int> itemList = new Dictionary<string, int>();

            foreach (var dropContainer in dropContainersForIsland)
            {
                if (dropContainer != null)
                {
                    try
                    {
                        // Containers with no container or no uid are skipped. Any exception from
                        // one container is logged, and the loop moves on to the next.
                        if (dropContainer.Container == null || dropContainer.Container.Uid == null) continue;
                        if (dropContainer.Container.Uid == "DublonStatic")
                        {
                            // The static dublon container contributes coins directly, with a fixed
                            // weight of 25, instead of going through a container lookup.
                            AddItem(itemList, "Coins", 25);
                            continue;
                        }
                        var containerModel = _dropContainers.Get(dropContainer.Container);
                        if (containerModel == null)
                        {
                            continue;
                        }
                        foreach (var item in containerModel.Content.Items)
                        {
                            // Chances are rounded before summing, e.g. 30.4 becomes 30.
                            AddItem(itemList, item.Uid, Mathf.RoundToInt(item.Chance));
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogErrorFormat("[{0}] GetTrophiesFromContainers| {1}", GetType(), e.Message);
                    }
                }
            }

            var things = itemList.Keys.ToList();
            // Filler uids are dropped only when there are at least six distinct ones, so small
            // pools may still show Trash or Nothing.
            if (things.Count >= 6)
            {
                things.Remove("Trash");
                things.Remove("Nothing");
            }

            things.Shuffle();
            var island = _island.GetModel();
            var setting = _islandRequired.GetRequirements(island.Index);
            if (setting != null && setting.Prize != null && things.Count > 0)
            {
                // After shuffling, the configured prize, if any, overwrites the first slot, so it
                // always appears and displaces one random uid.
                things[0] = setting.Prize;
            }

            // Copies at most four uids. E.g. 3 distinct uids give three trophies and a null fourth
            // slot, while 7 uids including Trash and Nothing leave 5, of which the first four
            // after the shuffle and prize are used.
            for (int index = 0; index < (itemList.Count > 4 ? 4 : itemList.Count); index++)
            {
                trophies[index] = things[index];
            }

            return trophies;
        }

        private void AddItem(Dictionary<string, int> items, string uid, int countUid)
        {
            // Duplicate uids accumulate, e.g. adding Wood 30 twice leaves Wood 60.
            if (items.ContainsKey(uid))
            {
                var value = items[uid];
                items.Remove(uid);
                items.Add(uid, value + countUid);
            }
            else
            {
                items.Add(uid, countUid);
            }
        }
    }
}
