/*
 * Slot view for the missing-items pop-up. It fills a row of item slots with their localized names
 * and wires every close button to one callback. SetItems relies on _slots and _slotForNames being
 * parallel arrays, and on items and quantity being parallel as well.
 */
using System;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemView : SlidingWindowPrefab
    {
        [Inject]
        private LocalizationManager _localization;
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;
        [SerializeField]
        private Text[] _slotForNames;
        [SerializeField]
        private UISimpleButton[] _onCloseButtons;
        public void Listen(Action onClose)
        {
            // Each close button gets the same callback, so any of them closes the window; Unlisten
            // detaches them all the same way.
            foreach (var button in _onCloseButtons)
            {
                button.Listen(onClose);
            }
        }

        public void SetItems(Item[] items,int[] quantity)
        {
            
            for (int i = 0; i < _slots.Length; i++)
            {
                // Slots with no matching item are hidden. With 2 items and 4 slots, slots 2 and 3
                // are turned off, both the icon and the name.
                if (i >= items.Length)
                {
                    _slots[i].gameObject.SetActive(false);
                    _slotForNames[i].gameObject.SetActive(false);
                }
                else
                {
                    _slots[i].gameObject.SetActive(true);
                    _slots[i].Set(items[i],quantity[i],true,true);
                    _slotForNames[i].gameObject.SetActive(true);
                    // The name comes from the localization table keyed by the item's uid with the
                    // "Name" field, not from the item object.
                    _slotForNames[i].text =_localization.Get(items[i].Uid.Uid,"Name");
                }
            }
        }
        
        public override void Unlisten()
        {
            foreach (var button in _onCloseButtons)
            {
                button.Unlisten();
            }
        }
    }
}
