/*
 * Checks whether the stack container holds a request's ingredients, or whether the player's hunger
 * and thirst meet a request's levels, and runs the request's action when they do. Otherwise it
 * prices the shortfall and opens a window offering to buy it with coins or a rewarded video. On
 * success it adds the missing items to the inventory, or raises hunger and thirst, before the
 * action runs. The current request, its shortfalls and its price live in fields that the window's
 * callbacks read when invoked, so the callbacks act on the latest request. All listening stops
 * when the level unloads.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using Zenject;
using ItemsPurchase.Signals;

namespace ItemsPurchase
{
    public class ItemsPurchaseManager
    {
        private readonly TryRemoveItems _tryRemove;
        private readonly TryRemoveStatus _tryRemoveStatus;
        private readonly UnloadLevel _unloadLevel;

        private readonly DefaultNamespace.AdvertiseShow _advertiseShow;

        private readonly StackContainer _container;
        private readonly DublonSignals _dublonSignals;
        private readonly Transitions _transitions;
        private readonly AddItemGroup _addItemGroup;
        private readonly PlayerStatus _playerStatus;
        private readonly Things.Models.Items _itemsDb;

        /// <summary>
        /// Placement of the latest request of either kind, passed on to the video, the coin
        /// subtraction and the item grant.
        /// </summary>
        private string _placement;
        
        /// <summary>
        /// Shortfall per ingredient, index for index with _iData.Ingredients, zero where enough is
        /// held; a status request stores {hunger, thirst} here.
        /// </summary>
        private int[] _deltas;
        private IngredientData _iData;
        private int _cost;

        /// <summary>
        /// Hunger shortfall of the latest status request, clamped to zero; _deltaT is the same for
        /// thirst.
        /// </summary>
        private int _deltaH;
        private int _deltaT;

        public ItemsPurchaseManager(
            TryRemoveItems tryRemove,
            TryRemoveStatus tryRemoveStatus,
            StackContainer container,
            DublonSignals dublonSignals,
            Transitions transitions,
            AddItemGroup addItemGroup,
            PlayerStatus playerStatus,
            Things.Models.Items itemsDb,
            UnloadLevel unloadLevel,
            DefaultNamespace.AdvertiseShow advertiseShow)
        {
            _tryRemove = tryRemove;
            _tryRemoveStatus = tryRemoveStatus;
            _unloadLevel = unloadLevel;
            _advertiseShow = advertiseShow;

            _container = container;
            _dublonSignals = dublonSignals;
            _transitions = transitions;
            _addItemGroup = addItemGroup;
            _playerStatus = playerStatus;
            _itemsDb = itemsDb;

            // The unload handler removes all three subscriptions, its own included, so the manager
            // receives no further requests.
            _tryRemove.Listen(OnTryRemove);
            _tryRemoveStatus.Listen(OnTryRemoveStatus);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        private void OnUnloadLevel()
        {
            _tryRemove.Unlisten(OnTryRemove);
            _tryRemoveStatus.Unlisten(OnTryRemoveStatus);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnTryRemove(IngredientData iData)
        {
            _iData = iData;
            var ingredients = iData.Ingredients;
            var onEnough = iData.OnEnough;
            _placement = iData.Placement;

            _cost = 0;
            _deltas = new int[ingredients.Length];

            for (var i = 0; i < ingredients.Length; i++)
            {
                // Example: an ingredient needing 5 with 2 held gives delta 3, and an item Cost of
                // 4 adds 12 to _cost.
                var amount = _container.Count(ingredients[i].Thing.Uid);
                var delta = ingredients[i].Amount - amount;
                if (delta > 0)
                {
                    // A short ingredient with a zero Cost can't be bought, so the request ends
                    // with a popup, without running its action or opening the window.
                    if (ingredients[i].Item.Cost == 0)
                    {
                        _transitions.Popup.Fire("NotEnoughProducts");
                        return;
                    }

                    _cost += delta * ingredients[i].Item.Cost;
                    _deltas[i] = delta;
                }
                else
                {
                    _deltas[i] = 0;
                }
            }
            // Zero cost here means no ingredient was short, as long as item costs are positive.
            if (_cost == 0)
            {
                onEnough();
            }
            else
            {
                OpenWindowItemPurchase(false);
            }
        }

        private void OpenWindowItemPurchase(bool forStatus)
        {
            var list = new List<Ingredient>();
            // Only short ingredients are listed, and each goes in as the request's Ingredient,
            // carrying its required Amount rather than the shortfall.
            for (int i = 0; i < _iData.Ingredients.Length; i++)
            {
                if (_deltas[i] > 0)
                {
                    list.Add(_iData.Ingredients[i]);
                }
            }

            // The callbacks capture only forStatus; cost, shortfalls, action and placement are
            // read from the fields when the player chooses.
            var windowData = new ItemsPurchaseWithVideoManager.Data
            {
                Cost = _cost,
                Items = list,
                OnCoins = () => { OnBuyForCoins(forStatus); },
                OnVideo = () => { OnBuyForVideo(forStatus); },
            };

            _transitions.ItemPurchase.Fire(windowData);
        }

        private void OnBuyForVideo(bool forStatus)
        {
            _advertiseShow.ShowVideo(_placement, result =>
            {
                // Any result other than Success grants nothing, and the request's action does not
                // run.
                if (result != Advertising.Enums.Result.Success) return;
                
                if (forStatus)
                {
                    OnEnoughDublonsForStatus(_deltaH, _deltaT, _iData.OnEnough);
                }
                else
                {
                    OnEnough(_iData.OnEnough, _deltas, _iData.Ingredients);
                }
            }, null);
        }

        private void OnBuyForCoins(bool forStatus)
        {
            if (forStatus)
            {
                // x takes the coins and then runs the request's action.
                _dublonSignals.DublonDelayedSubtract.Fire(_cost, x => { OnEnoughDublonsForStatus(_deltaH, _deltaT, x);}, _iData.OnEnough, _placement);
            }
            else
            {
                // The action the callback receives becomes OnSpaceEnough of the item grant, so the
                // grant decides when it runs.
                _dublonSignals.DublonDelayedSubtract.Fire(_cost, x => { OnEnough(x, _deltas, _iData.Ingredients); }, _iData.OnEnough, _placement);
            }
        }

        /// <summary>
        /// Builds one cell per shortfall that holds just the missing amount and fires AddItemGroup
        /// with the cells; for example, deltas {0, 3} give a single cell of 3 of the second
        /// ingredient's item.
        /// </summary>
        private void OnEnough(Action onEnoughYes, int[] deltas, Ingredient[] ingredients)
        {
            var cells = new List<Cell>();
            for (var i = 0; i < deltas.Length; i++)
            {
                if (deltas[i] == 0)
                {
                    continue;
                }
    
                var cell = new Cell();
                cell.Put(ingredients[i].Item, deltas[i]);
                cells.Add(cell);
            }
            var dataSig = new InventoryObserver.Data{Cells = cells.ToArray(), OnSpaceEnough = onEnoughYes, Placement = _placement};
            _addItemGroup.Fire(dataSig);
        }

        private void OnTryRemoveStatus(StatusData sData)
        {
            var hValue = sData.HValue;
            var tValue = sData.TValue;
            var onEnough = sData.OnEnough;
            _placement = sData.Placement;
    
            // When both levels already meet the request, its action runs at once and no field but
            // _placement changes.
            if (_playerStatus.Hunger.Value >= hValue && _playerStatus.Thirst.Value >= tValue)
            {
                onEnough();
                return;
            }
    
            var cost = 0;
    
            // Example: HValue 50 with hunger at 30 gives _deltaH 20, priced as 20 times the
            // QuestCanned item's Cost.
            _deltaH = hValue - _playerStatus.Hunger.Value;
            if (_deltaH > 0)
            {
                cost += _deltaH * _itemsDb.Get("QuestCanned").Cost;
            }
            else
            {
                _deltaH = 0;
            }
            _deltaT = tValue - _playerStatus.Thirst.Value;
            if (_deltaT > 0)
            {
                cost += _deltaT * _itemsDb.Get("QuestBottle").Cost;
            }
            else
            {
                _deltaT = 0;
            }
    
            // With one stat short, cost is zero only when that item's Cost is zero; the action
            // then runs without raising hunger or thirst.
            if (cost == 0)
            {
                onEnough();
            }
            else
            {
                // The window shows the food and water that make up the shortfalls, and its coin
                // and video purchases raise hunger and thirst before running the action.
                var canned = _itemsDb.Get("QuestCanned");
                var bottle = _itemsDb.Get("QuestBottle");
                _iData = new IngredientData
                {
                    Ingredients = new[]
                    {
                        new Ingredient {Thing = canned.Uid, Amount = _deltaH, Item = canned},
                        new Ingredient {Thing = bottle.Uid, Amount = _deltaT, Item = bottle}
                    },
                    OnEnough = onEnough,
                    Placement = _placement
                };
                // Storing the shortfalls in _deltas lets OpenWindowItemPurchase skip a stat that
                // isn't short, whose Amount is 0.
                _deltas = new[] {_deltaH, _deltaT};
                _cost = cost;
                OpenWindowItemPurchase(true);
            }
        }
    
        /// <summary>
        /// Adds the stored shortfalls to the values current at call time; for example, hunger 30
        /// plus 20 gives 50, which meets HValue 50 if hunger hasn't changed since the request.
        /// </summary>
        private void OnEnoughDublonsForStatus(int deltaH, int deltaT, Action onEnough)
        {
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Value + deltaH);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Value + deltaT);
            onEnough();
        }
        
        public class Transitions
        {
            /// <summary>
            /// Openers for the purchase window and for an alert popup that takes a string such as
            /// "NotEnoughProducts".
            /// </summary>
            public readonly OpenSignal<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data> ItemPurchase;
            public readonly OpenSignal<AlertPopupManager, string> Popup;

            public Transitions(WindowsController windows)
            {
                ItemPurchase = windows.Window<ItemsPurchaseWithVideoManager, ItemsPurchaseWithVideoManager.Data>();
                Popup = windows.Window<AlertPopupManager, string>();
            }
        }
        
        public class IngredientData
        {
            public Ingredient[] Ingredients;
            public Action OnEnough;
            public string Placement;
        }
    
        /// <summary>
        /// HValue and TValue are the minimum hunger and thirst the request needs; OnEnough runs
        /// once they are met or bought.
        /// </summary>
        public class StatusData
        {
            public int HValue;
            public int TValue;
            public Action OnEnough;
            public string Placement;
        }
    }
}
