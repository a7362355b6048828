/*
 * Runs the panel where the player hands requested items to the current interaction object. When it
 * attaches, it makes a fixed-size stack storage with one slot per requested kind. When it starts
 * listening, it registers that storage with SelectionManager, so clicks and drags between the
 * player's inventory and these slots go through SelectionManager. After each drag it checks the
 * slots. If they meet the request, it completes the exchange, returns any surplus and goes back.
 * If every slot is filled but the request is still unmet, it opens the NoHaveItem window. Attach
 * must run before Listen, because Listen registers the storage that Attach creates.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace.InteractionObjects.InteractionWithItems;
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using Survival;
using Survival.Controllers;
using Survival.Signals;
using Survival.Widgets;
using System;
using System.Collections.Generic;
using System.Text;
using Things.Models;
using UnityEngine;

namespace InteractionObjects.Windows.InteractionWithItems
{
    public class InteractionWithItemsManager : IBackpack, IPanel
    {
        private readonly UIInteractionWithItem _view;
        private readonly SelectionManager _selection;
        private readonly InteractionManager _interactionManager;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;
        private readonly Transitions _transitions;
        private readonly ContainersFactory _containersFactory;
        private readonly AddItemInsensibly _addItemInsensibly;
        private readonly Items _itemsDb;

        private readonly UIDragItem _dragItem;

        private IStorage _storage;
        private StackContainer _container;
        /// <summary>
        /// Requested amounts by item key, read from InteractionManager.Items and read again on
        /// every Refresh.
        /// </summary>
        private Dictionary<string, int> _needItems;

        public InteractionWithItemsManager(UIInteractionWithItem view,
            UIDragItem dragItem,
            SelectionManager selection,
            InteractionManager interactionManager,
            LocalizationManager localization,
            OnBack onBack,
            Transitions transitions,
            ContainersFactory containersFactory,
            AddItemInsensibly addItemInsensibly, Items itemsDb)
        {
            _view = view;
            _selection = selection;
            _interactionManager = interactionManager;
            _localization = localization;
            _onBack = onBack;
            _transitions = transitions;
            _containersFactory = containersFactory;
            _addItemInsensibly = addItemInsensibly;
            _itemsDb = itemsDb;
            _dragItem = dragItem;
        }

        public string Uid => "NpcBackpack";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _needItems = _interactionManager.Items;
            // The slot count equals the number of requested kinds: {wood:3, stone:2} gives a
            // two-slot storage.
            _storage = CreateContainer(_needItems.Count, _interactionManager.CurrentObject.Uid);
            _view.SetInventory(_storage);
        }

        IStorage CreateContainer(int size, string uid)
        {
            // Resizable false keeps the slot count fixed, which CheckItems and CheckAllNotEmpty
            // depend on. The uid ties the storage to the current object.
            var settings = new Storage.Settings()
            { Size = size, Uid = "NpcBackpack_" + uid, Resizable = false };
            _container = _containersFactory.Stack(settings);
            return _container.Storage;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The storage is registered before the refresh callback is attached and before the
            // view starts sending clicks, so the first events already find it. The trailing
            // Refresh fills the panel straight away.
            _selection.Register(_storage);
            _selection.Listen(Refresh);
            _view.Listen(OnInventoryClick, OnInventoryDrag, _dragItem);
            _selection.Refresh();
            Refresh();
        }

        public void Unlisten()
        {
            // Undoes Listen in reverse order, so the storage stays registered until the refresh
            // callback is gone.
            _selection.Unlisten(Refresh);
            _selection.Unregister(_storage);
            _view.Unlisten();
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        void OnInventoryDrag(int index, IStorage storage)
        {
            // The drag is applied first, so both checks below see the slots after the move.
            _selection.OnDrag(index, storage);
            // For example, with {wood:3, stone:2} requested and slots holding wood 5 and stone 2,
            // the check passes and 2 wood go back to the player. With wood 1 and stone 2, the
            // check fails; both slots are filled, so NoHaveItem opens.
            if (CheckItems(storage))
            {
                _interactionManager.ObjectTakeItem();
                ReturnExcessItems(storage);
                // The storage is cleared only after the surplus is returned, so the amounts read
                // by ReturnExcessItems are still in place.
                storage.Clear();
                _onBack.Fire();
            }
            else if (CheckAllNotEmpty(storage))
            {
                _transitions.NoHaveItem.Fire(_needItems);
            }
        }

        private void ReturnExcessItems(IStorage storage)
        {
            foreach (var cell in storage.Cells)
            {
                // This runs only after CheckItems has passed. By then every slot is filled and
                // holds a requested kind, so each cell's uid is a key of _needItems.
                var value = _needItems[cell.Thing.Uid.Uid];
                if (cell.Quantity > value)
                {
                    // Only the amount above the request goes back; the requested amount is
                    // consumed with the storage when it is cleared.
                    _addItemInsensibly.Fire(cell.Thing.Uid.Uid, cell.Quantity - value);
                }
            }
        }

        bool CheckAllNotEmpty(IStorage storage)
        {
            for (var i = 0; i < storage.Cells.Length; i++)
            {
                // Any null or empty slot means at least one slot is still free, so NoHaveItem is
                // not opened yet.
                if (storage.Cells[i] == null || storage.Cells[i].Thing == null)
                    return false;
            }

            return true;
        }

        bool CheckItems(IStorage storage)
        {
            var storageContainsDictionary = new Dictionary<string, int>();
            for (var i = 0; i < storage.Cells.Length; i++)
            {
                // An empty slot fails at once: every slot must be filled before the request can
                // count as met.
                if (storage.Cells[i] == null || storage.Cells[i].Thing == null)
                    return false;
                // One slot per requested kind, so two slots of the same kind leave a kind missing
                // and the check fails.
                storageContainsDictionary[storage.Cells[i].Thing.Uid.Uid] = storage.Cells[i].Quantity;
            }

            foreach (var item in _needItems)
            {
                int value = 0;
                
                if (!storageContainsDictionary.TryGetValue(item.Key, out value))
                {
                    Debug.Log("в сторадже нету "+item.Key);
                    return false;
                }

                Debug.Log("в ячейке " + value);
                // A slot may hold more than requested. Only a shortfall fails; the surplus is
                // handled by ReturnExcessItems.
                if (value < item.Value)
                {
                    Debug.Log($"слишком мало {value}<{item.Value}");
                    return false;
                }
            }

            return true;
        }

        void Refresh()
        {
            var name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
            // The request is read again here, so the listed items follow the current object even
            // if it changed after Attach.
            _needItems = _interactionManager.Items;
            var wantItem = new StringBuilder();
            // Builds a header of the object's localized name, a space, the localized "WantItem"
            // text and a newline.
            wantItem.Append(name).Append(" ")
                .Append(_localization.Get("Npc", "WantItem")).Append("\n");
            var items = new Item[_needItems.Count];
            var quantity = new int[_needItems.Count];
            var itemsNames = new string[_needItems.Count];
            int i = 0;
            foreach (var needItem in _needItems)
            {
                // The three arrays are filled in the dictionary's enumeration order, so the view
                // shows each item, its amount and its name at the same index.
                items[i] = _itemsDb.Get(needItem.Key);
                quantity[i] = needItem.Value;
                itemsNames[i] = _localization.Get(needItem.Key, "Name");
                i++;
            }

            // The requested items are set before the full refresh, which rebinds the storage and
            // then redraws the inventory.
            _view.SetItems(items, quantity, itemsNames);
            _view.Refresh(name, wantItem.ToString(), _storage);
            _view.Refresh();
        }

        #region TRANSITIONS

        public class Transitions
        {
            public readonly OpenSignal<NoHaveItemManager, Dictionary<string, int>> NoHaveItem;

            public Transitions(WindowsController window)
            {
                // Gets from WindowsController the signal that opens NoHaveItemManager, with the
                // dictionary as its payload.
                NoHaveItem = window.Window<NoHaveItemManager, Dictionary<string, int>>();
            }
        }

        #endregion
    }
}
