/*
 * Routes item pickups, group grants, removals and currency grants into the backpack and belt
 * containers, and holds back whatever does not fit. The constructor subscribes handlers to the
 * add, remove, group, buffered-add and unload signals, and OnUnloadLevel undoes every
 * subscription. Items with no room go into a shared uid-to-quantity buffer through
 * AddItemToBuffered, which also arms a short timer. Tick watches that timer and, once it runs out,
 * opens the not-enough-space popup with two actions: one puts the buffer into the backpack, the
 * other clears it. The "Dublon" uid never reaches a container and goes to the dublon signal
 * instead.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using LoadLevelManager.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;
using Dublons.Signals;
using Statistics.Signals;

namespace Survival.Controllers
{
    public class InventoryObserver : ITickable
    {
        /// <summary>
        /// Request for adding several cells at once. ContainerId "Belt" selects the belt and any
        /// other value selects the backpack. Placement is passed on with dublon grants, and
        /// OnSpaceEnough runs only after the whole group has been placed.
        /// </summary>
        public class Data
        {
            public Cell[] Cells;
            public Action OnSpaceEnough;
            public float Coef = 1;
            public string ContainerId = "Backpack";
            public string Placement = "Unknow";
        }

        public class Transitions
        {
            /// <summary>
            /// Opens the not-enough-space popup and passes it an array of actions.
            /// </summary>
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;

            public Transitions(WindowsController window)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
            }
        }

        private readonly StackContainer _backpack;

        private readonly StackContainer _belt;
        private readonly AddItemMessage _addMessage;
        private readonly AddItem _addItem;
        private readonly AddItemInsensibly _addItemInsensibly;
        private readonly Transitions _transitions;
        private readonly UINotEnoughSpacePopup _view;

        private readonly AddBufferedItem _addBufferedItem;
        private readonly RemoveItem _removeItem;
        private readonly UnloadLevel _unloadLevel;
        private readonly AddItemGroup _addItemGroup;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DublonSignals _dublonSignals;

        /// <summary>
        /// Quantities waiting for room, keyed by uid. The same uid added again adds to its count
        /// instead of making a second entry.
        /// </summary>
        private Dictionary<string, int> _bufferedItems = new Dictionary<string, int>();

        /// <summary>
        /// Delay in seconds, measured with Time.deltaTime, between the last buffering and the
        /// popup.
        /// </summary>
        private readonly float _timerPeriod = 0.05f;
        private bool _isTimer;
        private float _currentTimer;

        public InventoryObserver(
            [Inject(Id = "Backpack")]
            StackContainer backpack,
            [Inject(Id = "Belt")]
            StackContainer belt,
            AddItemMessage addMessage,
            AddItem addItem,
            AddItemInsensibly addItemInsensibly,
            UINotEnoughSpacePopup view,
            AddBufferedItem addBufferedItem,
            RemoveItem removeItem,
            UnloadLevel unloadLevel,
            AddItemGroup addItemGroup,
            StatisticsAdd statisticsAdd,
            DublonSignals dublonSignals,
            Transitions transitions)
        {
            _backpack = backpack;
            _belt = belt;
            _addMessage = addMessage;
            _addItem = addItem;
            _addItemInsensibly = addItemInsensibly;
            _transitions = transitions;
            _view = view;
            _addBufferedItem = addBufferedItem;
            _removeItem = removeItem;
            _unloadLevel = unloadLevel;
            _addItemGroup = addItemGroup;
            _statisticsAdd = statisticsAdd;
            _dublonSignals = dublonSignals;

            _addItem.Listen(OnAddItemSignal);
            _addItemInsensibly.Listen(OnAddItemInsensibly);
            _addItemGroup.Listen(OnAddItemGroup);
            _unloadLevel.Listen(OnUnloadLevel);
            _addBufferedItem.Listen(OnAddBufferedItems);
            _removeItem.Listen(OnRemoveItem);
        }

        private void OnRemoveItem(string item, int amount)
        {
            var type = new ThingType(item);
            // The belt is tried only when the backpack reports that it could not remove the
            // amount.
            if (_backpack.Remove(type, amount) == false) _belt.Remove(type, amount);
        }

        /// <summary>
        /// Counts the backpack's empty cells, not free room inside stacks. When fewer than need are
        /// empty, it opens the popup with a no-op action and returns false. For example, need 3
        /// with 2 empty cells returns false.
        /// </summary>
        public bool BackpackEnoughSpaceCountIs(int need)
        {
            var count = 0;
            foreach (var cell in _backpack.Storage.Cells)
            {
                if (cell.IsEmpty()) count++;
            }

            var isEnough = need <= count;
            if (isEnough == false)
            {

                _transitions.NotEnoughSpace.Fire(() => { });
            }

            return isEnough;
        }

        private void OnAddItemInsensibly(string item, int quantity)
        {
            OnAddItem(item, quantity, true);
        }

        private void OnAddItemSignal(string item, int quantity)
        {
            OnAddItem(item, quantity);
        }

        //Методы интерфейса ITickable
        public void Tick()
        {
            if (_isTimer)
            {
                // The counter grows only while the timer is armed. AddItemToBuffered sets it back
                // to zero, so a run of overflowing items that arrive close together opens a single
                // popup.
                _currentTimer += Time.deltaTime;
                if (_currentTimer >= _timerPeriod)
                {
                    // Disarms after one popup. A new overflow is needed to arm it again.
                    _transitions.NotEnoughSpace.Fire(AddBufferedItems, ClearList);
                    _currentTimer = 0;
                    _isTimer = false;
                }
            }
        }

        /// <summary>
        /// Copies the buffer and clears it before re-adding the items, because OnAddItem can buffer
        /// again what still does not fit. Changing a Dictionary while it is being enumerated throws
        /// InvalidOperationException.
        /// </summary>
        private void OnAddBufferedItems()
        {
            if (_bufferedItems.Count == 0)
                return;
            var clone = new Dictionary<string, int>(_bufferedItems);
            ClearList();
            foreach (var bufferedItem in clone)
            {
                OnAddItem(bufferedItem.Key, bufferedItem.Value);
            }
        }

        private void OnUnloadLevel()
        {
            // Unsubscribes all six handlers, this one included, so the observer stops reacting
            // after the level unloads.
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addBufferedItem.Unlisten(OnAddBufferedItems);
            _addItemGroup.Unlisten(OnAddItemGroup);
            _addItem.Unlisten(OnAddItemSignal);
            _addItemInsensibly.Unlisten(OnAddItemInsensibly);
            _removeItem.Unlisten(OnRemoveItem);
        }

        /// <summary>
        /// Puts every buffered entry into the backpack in one call per uid. Keys are collected
        /// first and removed after the loop, which avoids changing the dictionary during
        /// enumeration. Afterwards the buffer is empty.
        /// </summary>
        private void AddBufferedItems()
        {
            var items = new List<string>();
            foreach (KeyValuePair<string, int> bufferedItem in _bufferedItems)
            {
                _backpack.Put(new ThingType(bufferedItem.Key), bufferedItem.Value);
                items.Add(bufferedItem.Key);
            }

            foreach (var item in items)
            {
                _bufferedItems.Remove(item);
            }
        }

        private void ClearList()
        {
            _bufferedItems.Clear();
        }

        private void OnAddItemGroup(Data data)
        {
            var enough = true;
            var placed = new List<Cell>();
            // Any ContainerId other than "Belt", including the default "Backpack", resolves to the
            // backpack.
            var container = data.ContainerId
                switch
                {
                    "Belt" => _belt,
                    _ => _backpack,
                };


            // Trial pass: each fitting cell is really put into the container, so the next cell's
            // IsEnoughSpace check sees the room the earlier cells already used. Dublons are
            // granted right away and are not part of the trial.
            foreach (var cell in data.Cells)
            {
                if (cell.Thing.Uid.Uid == "Dublon")
                {
                    _dublonSignals.DublonAdd.Fire(cell.Quantity, data.Placement);
                    continue;
                }
                if (container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    container.Put(cell.Thing.Uid, cell.Quantity);
                    placed.Add(cell);
                }
                else
                {
                    enough = false;
                    break;
                }
            }

            // Rolls back every trial placement. The container is left as it was before, whether or
            // not the group fits.
            foreach (var cell in placed)
            {
                container.Remove(cell.Thing.Uid, cell.Quantity);
            }

            if (enough == false)
            {
                // Buffers every cell of the group, including cells that fit, but not the dublons
                // already granted above.
                foreach (var cell in data.Cells)
                {
                    if (cell.Thing.Uid.Uid == "Dublon") continue;
                    AddItemToBuffered(cell.Thing.Uid.Uid, cell.Quantity);
                }

                return;
            }

            // The group fits, so the placed cells are put in again and announced one by one.
            foreach (var cell in placed)
            {
                container.Put(cell.Thing.Uid, cell.Quantity);
                _addMessage.Fire(cell.Thing.Uid, cell.Quantity);
            }

            data.OnSpaceEnough();
        }

        /// <summary>
        /// Shared path for normal and insensible adds. The insensibly flag only suppresses the add
        /// message.
        /// </summary>
        private void OnAddItem(string uid, int count, bool insensibly = false)
        {
            // Items that arrive while the popup view is active are neither added nor buffered.
            if (_view.isActiveAndEnabled)
                return;
            var thingType = new ThingType(uid);

            if (thingType.Uid == "Dublon")
            {
                _dublonSignals.DublonAdd.Fire(count, "in_drop");

                if (insensibly == false)
                    _addMessage.Fire(thingType, count);
                return;
            }

            // Recorded before the space check, so units that end up in the buffer are counted as
            // well.
            _statisticsAdd.Fire($"item.add.{uid}", count);

            if (_backpack.IsEnoughSpace(thingType, count))
            {
                _backpack.Put(thingType, count);
               
                if (insensibly == false)
                    _addMessage.Fire(thingType, count);
                return;
            }

            // The whole stack did not fit, so it is put in one unit at a time. For example, count
            // 5 with room for 2 gives two single-unit messages and a buffered count of 3.
            for (var i = count; i > 0; --i)
            {
                if (_backpack.Put(thingType, 1))
                {
                    if (insensibly == false)
                        _addMessage.Fire(thingType, 1);
                }
                else
                {
                    AddItemToBuffered(uid);
                }
            }
        }

        private void AddItemToBuffered(string uid, int count = 1)
        {
            // Each call arms the timer and restarts its count.
            _isTimer = true;
            _currentTimer = 0;
            if (_bufferedItems.ContainsKey(uid))
                _bufferedItems[uid] += count;
            else
                _bufferedItems.Add(uid, count);
        }
    }
}
