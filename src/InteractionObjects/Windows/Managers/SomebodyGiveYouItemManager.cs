/*
 * Runs a panel where the current interaction object either hands the player a fixed set of items
 * or demands one, depending on the current event's rule. On attach, it copies the requested
 * dictionary into a standalone storage of the same size and shows it. Under the Take rule, Refresh
 * marks in red each entry the backpack cannot cover. The confirm action goes out as a signal:
 * TryRemoveItems when the player pays, AddItemGroup when the player receives. Each signal carries
 * a callback that finishes the interaction and closes the window.
 */
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Containers.Models;
using InteractableInterface.Signals;
using ItemsPurchase;
using ItemsPurchase.Signals;
using Other.UISupport;
using Survival;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Windows;
using Things.Models;
using UnityEngine;


namespace InteractionObjects.Windows.Managers
{
    public class SomebodyGiveYouItemManager : IBackpack, IPanel
    {
        private readonly UIDropContainerPanel _view;
        private readonly LocalizationManager _localization;
        private readonly ScreenStateChange _stateChange;
        private readonly AddItemGroup _addItemGroup;
        private readonly OnBack _onBack;
        private readonly InteractionManager _interactionManager;
        private readonly Items _itemsDb;
        private readonly StackContainer _backpack;
        private readonly UpdateInterfaceTree _interfaceTree;
        private readonly TryRemoveItems _removeItems;

        private Storage _storage;
        

        public SomebodyGiveYouItemManager(UIDropContainerPanel view,
            LocalizationManager localization,
            ScreenStateChange stateChange,
            AddItemGroup addItemGroup,
            OnBack onBack,
            InteractionManager interactionManager,
            Items itemsDb,
            StackContainer backpack,
            TryRemoveItems removeItems,
            UpdateInterfaceTree interfaceTree)
        {
            _view = view;
            _localization = localization;
            _stateChange = stateChange;
            _addItemGroup = addItemGroup;
            _onBack = onBack;
            _interactionManager = interactionManager;
            _itemsDb = itemsDb;
            _backpack = backpack;
            _interfaceTree = interfaceTree;
            _removeItems = removeItems;
        }

        public string Uid => "ItemGiver";


        /// <summary>
        /// Item key to amount, from InteractionManager.Items. It fixes both the storage slots and
        /// the order used by Refresh.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> _items;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _items = _interactionManager.Items;
            _storage = CreateStorage(_items);
            _view.Set(_storage);
            // The video button stays hidden in this panel.
            _view.ShowVideoButton(false);
            Refresh();
        }

        Storage CreateStorage(System.Collections.Generic.Dictionary<string, int> items)
        {
            // The storage has exactly one cell per dictionary entry, filled in enumeration order.
            // Cell i therefore matches the i-th entry, which Refresh reads back with ElementAt(i).
            var settings = new Storage.Settings()
            {
                Size = items.Count
            };
            var storage = new Storage(settings);
            var i = 0;
            foreach (var item in items)
            {
                storage.Cells[i].Put(_itemsDb.Get(item.Key), item.Value);
                i++;
            }

            return storage;
        }

        private void Refresh()
        {
            var rule = _interactionManager.GetCurrentEvent().Rule;
            for (var i = 0; i < _items.Count; i++)
            {
                var item = _items.ElementAt(i);
                var cell = _storage.Cells[i];
                var cellName = _localization.Get(cell.Thing.Uid + ".Name");
                // Red appears only under Take and only when the backpack count is short. For
                // example, 2 wood in the backpack against 3 requested turns that entry red. Under
                // Give, every entry is white.
                var color = rule == InteractionRules.Take && !CheckItem(item)
                    ? Color.red
                    : Color.white;
                _view.Refresh(i, cell, cellName, color);
            }
        }

        bool CheckItem(System.Collections.Generic.KeyValuePair<string, int> item)
        {
            var count = _backpack.Count(item.Key);
            return count >= item.Value;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Fires the interface-tree update before the panel wires up its header and button.
            _interfaceTree.Fire();
            
            var name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
            var currentEvent = _interactionManager.GetCurrentEvent();
            var button = currentEvent.ButtonKey;
            // The defaults serve Give and any rule other than Take: give everything with a
            // coefficient of 1, and show description 3.
            var action=(System.Action) (() => OnGiveAll(1));
            var description = "ContainerOpened.Description3";
            switch (currentEvent.Rule)
            {
                case InteractionRules.Give:
                    break;
                case InteractionRules.Take:
                    // Take replaces both the text and the action, so the button asks the player to
                    // pay these items instead of receiving them.
                    description = "ContainerOpened.Description4";
                    action = ()=>OnTakeAll();
                    break;
            }
            var sprite = UISupport.GetSprite(currentEvent.Picture);
            _view.Listen(name, sprite, action, null, button, description);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        void OnTakeAll()
        {
            // One ingredient per storage cell, with the amount and item taken straight from the
            // cell.
            var ingredients = new Ingredient[_storage.Cells.Length];
            for (var i = 0; i < ingredients.Length; i++)
            {
                ingredients[i] = new Ingredient
                {
                    Amount = _storage.Cells[i].Quantity,
                    Item = _storage.Cells[i].Thing,
                    Thing = _storage.Cells[i].Thing.Uid
                };
            }

            // The removal flow gets a callback instead of a result. The items are removed from the
            // backpack only when it calls OnEnough.
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.questObject"
            };

            _removeItems.Fire(data);
        }
        void OnEnoughIngredients()
        {
            // The interaction object is told first. Then each cell's amount is removed from the
            // backpack, and the storage is cleared before the window goes back.
            _interactionManager.ObjectTakeItem();
            foreach (var cell in _storage.Cells)
            {
                _backpack.Remove(cell.Thing.Uid, cell.Quantity);
            }
            _storage.Clear();
            _onBack.Fire();
        }
        
        void OnGiveAll(int coef)
        {
            // Null and empty cells are skipped, so only real items are offered to the player's
            // inventory.
            var cells = _storage.Cells.Where(c => c != null&&c.Thing!=null).ToArray();
            var data = new InventoryObserver.Data
            {
                Cells = cells,
                Coef = coef,
                OnSpaceEnough = CloseWithTake,
                Placement = "GiveYouItems." + _storage.Uid
            };

            // The window closes only through OnSpaceEnough, so if that callback never runs, the
            // panel stays open.
            _addItemGroup.Fire(data);
        }

        void CloseWithTake()
        {
            _interactionManager.ObjectGiveItem();
            CloseWindow();
        }
        void CloseWindow()
        {
            _onBack.Fire();
            // The screen state is reset after going back, which ends the interaction screen.
            _stateChange.Fire(ScreenState.None);
        }
    }
}
