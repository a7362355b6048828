/*
 * Shows the player's inventory for a handover and, beside it, a list of the item kinds being asked
 * for. A manager drives the panel. It calls SetInventory, or Refresh with a name, text and
 * storage, to bind the drag display to a storage. It calls Listen to route clicks and drags back
 * to itself, and SetItems to fill the requested-item slots.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers;
using Containers.Controllers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.InteractionObjects.InteractionWithItems
{
  public class UIInteractionWithItem:AbstractPanel
  {
      [SerializeField]
      private UIDragContainerDisplay _inventory;
      [SerializeField] private Text _name;
      [SerializeField] private Text _wantItem;
      [SerializeField]
      private UIUpgradableResultSlot[] _items;
      [SerializeField]
      private Text[] _itemsName;

      [Inject]
      InteractableSelecterInventory _selecterInventory;
      [Inject] UpdateInterfaceTree _interfaceTree;

      [Inject]
      DiContainer _di;

      
      List<InteractableComponentInventory> _interactableList =
          new List<InteractableComponentInventory>();
      

      private IStorage _inventoryStorage;
      List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();

      private void Awake()
      {
         // The injected selector is moved under this panel, keeping its local layout
         // (worldPositionStays false). It is placed last so Unity UI draws it over the panel's
         // other children.
         _selecterInventory.transform.SetParent(transform,false);
         _selecterInventory.transform.SetAsLastSibling();
      }
      
      public void SetInventory(IStorage storage)
      {
         _inventoryStorage = storage;
         // The display is bound to this storage until SetInventory is called again; Refresh(name,
         // text, storage) calls it each time.
         _inventory.Initialize(storage);
      }
      
      public void Listen(
         System.Action<int, IStorage> onInventory,
         System.Action<int, IStorage> onInventoryDrag,
         UIDragItem dragItem)
      {
         _inventory.Listen(onInventory, onInventoryDrag, dragItem);
      }

      public override void Unlisten()
      {
         _inventory.Unlisten();
      }
      
      public void Refresh()
      {
         _inventory.Refresh();
      }
      
      public void SetItems(Item[] itemsForTake, int[] quantity, string[] names)
      {
         // _items and _itemsName are paired by index, so _itemsName needs at least as many entries
         // as _items. Slots past itemsForTake.Length are hidden; if there are more requested kinds
         // than slots, the extra ones are not shown.
         for (int i = 0; i < _items.Length; i++)
         {
            _items[i].gameObject.SetActive(i < itemsForTake.Length);
            _itemsName[i].gameObject.SetActive(i < itemsForTake.Length);
            if (i < itemsForTake.Length)
            {
               // quantity and names are read at the same index as itemsForTake, so both arrays
               // must be at least as long as itemsForTake.
               _items[i].Set(itemsForTake[i],quantity[i],true,false);
               _itemsName[i].text = names[i];
            }
         }
      }
      
      public void Refresh(string name, string textWantItem, IStorage storage)
      {
         // Rebinding here means every full refresh reinitializes the drag display with the
         // storage, even when it is the same one.
         SetInventory(storage);
         this._name.text = name;
         this._wantItem.text = textWantItem;
      }
      
      
   }
}
