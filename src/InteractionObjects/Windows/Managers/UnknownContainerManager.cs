/*
 * Runs an exchange panel: the player pays the items in InteractionManager.Have and receives the
 * items in InteractionManager.Items. On attach it builds one storage for the price and one for the
 * reward, but shows only the price, with each entry the backpack cannot cover in red. The take-all
 * button sends the price through TryRemoveItems. Once payment succeeds, the callback removes the
 * paid items from the backpack, sends the reward through AddItemGroup and goes back.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractionObjects.Windows.View;
using ItemsPurchase;
using ItemsPurchase.Signals;
using Other.UISupport;
using Survival;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;

namespace InteractionObjects.Windows.Managers
{
    public class UnknownContainerManager : IBackpack, IPanel
    {
        private readonly UIUnknownContainer _view;
        private readonly LocalizationManager _localization;
        private readonly ScreenStateChange _stateChange;
        private readonly AddItemGroup _addItemGroup;
        private readonly OnBack _onBack;
        private readonly InteractionManager _interactionManager;
        private readonly Items _itemsDb;
        private readonly StackContainer _backpack;
        private readonly UpdateInterfaceTree _interfaceTree;
        private readonly TryRemoveItems _removeItems;

        /// <summary>
        /// Price: item key to the amount the player must pay, read from InteractionManager.Have.
        /// </summary>
        private Dictionary<string, int> _require;
        /// <summary>
        /// Reward: item key to the amount the player receives, read from InteractionManager.Items.
        /// </summary>
        private Dictionary<string, int> _offer;
        private Storage _requireStorage;
        private Storage _offerStorage;
        

        public UnknownContainerManager(UIUnknownContainer view,
            LocalizationManager localization,
            ScreenStateChange stateChange,
            AddItemGroup addItemGroup,
            OnBack onBack,
            InteractionManager interactionManager,
            Items itemsDb,
            StackContainer backpack,
            UpdateInterfaceTree interfaceTree,
            TryRemoveItems removeItems)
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
        public string Uid =>  "Exchange";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _offer = _interactionManager.Items;
            _require = _interactionManager.Have;
            _offerStorage = CreateStorage(_offer);
            _requireStorage = CreateStorage(_require);
            // Only the price storage is bound to the view; the reward storage is used only when
            // OnEnoughIngredients hands it out.
            _view.Set(_requireStorage);
            Refresh();
        }

        

        Storage CreateStorage(Dictionary<string, int> items)
        {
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
            // Price cell i matches the i-th entry of _require, because CreateStorage filled the
            // cells in the same enumeration order.
            for (var i = 0; i < _require.Count; i++)
            {
                var item = _require.ElementAt(i);
                var cell = _requireStorage.Cells[i];
                var cellName = _localization.Get(cell.Thing.Uid + ".Name");
                var color = !CheckItem(item)
                    ? Color.red
                    : Color.white;
                _view.RefreshRequired(i, cell, cellName, color);
            }
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _interfaceTree.Fire();
            
            var name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
            var currentEvent = _interactionManager.GetCurrentEvent();
            var button = currentEvent.ButtonKey;
            
            var uid = _interactionManager.CurrentObject.Uid;
            // The object's uid is passed where the view expects a description, and the view uses
            // it as the localization key for the description text.
            _view.Listen(name,uid, OnTakeAll,button);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        void OnTakeAll()
        {
            var ingredients = new Ingredient[_require.Count];
            // A Dictionary enumerates its Keys and Values in matching order, so countArray[i] is
            // the amount for thingsArray[i].
            var countArray= _require.Values.ToArray();
            var thingsArray = _require.Keys.ToArray();
            for (var i = 0; i < ingredients.Length; i++)
            {
                var thing = _itemsDb.Get(thingsArray[i]);
                ingredients[i] = new Ingredient
                {
                    Amount = countArray[i],
                    Item = thing,
                    Thing = thing.Uid
                    
                };
            }

            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.exchange"
            };

            _removeItems.Fire(data);
        }
        void OnEnoughIngredients()
        {
            _interactionManager.ObjectTakeItem();
            // The price is removed from the backpack before the reward is offered.
            foreach (var cell in _requireStorage.Cells)
            {
                _backpack.Remove(cell.Thing.Uid, cell.Quantity);
            }
            
            // The reward cells are offered without a Coef.
            var cells = _offerStorage.Cells.Where(c => c != null&&c.Thing!=null).ToArray();
            var data = new InventoryObserver.Data
            {
                Cells = cells,
              
                OnSpaceEnough = CloseWithTake,
                Placement ="Interaction."+ _interactionManager.CurrentObject.Uid
            };
            _addItemGroup.Fire(data);
            
            // Clears the dictionary read from Have in Attach, once the price has been paid.
            _require.Clear();
            
            _onBack.Fire();
        }
        
        bool CheckItem(KeyValuePair<string, int> item)
        {
            var count = _backpack.Count(item.Key);
            return count >= item.Value;
        }
        
        void CloseWithTake()
        {
            _interactionManager.ObjectGiveItem();
            // The window goes back once, in OnEnoughIngredients.
            _stateChange.Fire(ScreenState.None);
        }
    }
}
