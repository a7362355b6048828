/*
 * Shows the player's name and health and binds three drag-and-drop container displays to storages.
 * Callers give storages through SetEquipment and SetBelt, then pass callbacks and a shared drag
 * item to Listen. Refresh redraws the right-hand and belt displays after their contents change.
 * Unlisten runs the base panel's teardown first, then detaches the three buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIInventoryInfoPanelNEW : AbstractPanel
    {
        [SerializeField]
        private Text _playerName;
        [SerializeField]
        private Slider _health;
        [SerializeField]
        private Text _healthAmount;
        
        [SerializeField]
        private UISimpleButton _backpack;

        [SerializeField]
        private UISimpleButton _change;

        [SerializeField]
        private UISimpleButton _nameButton;
        
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private UIDragContainerDisplay _itemsRight;

        [SerializeField]
        private UIDragContainerDisplay _itemsLeft;

        [SerializeField]
        private UIDragContainerDisplay _belt;


        public void SetEquipment(IStorage equipment, IStorage accessories)
        {
            _itemsRight.Initialize(equipment);
            _itemsLeft.Initialize(accessories);
        }

        public void SetBelt(IStorage storage)
        {
            _belt.Initialize(storage);
        }

        /// <summary>
        /// All three displays get the same dragItem. The left display gets null click and drag
        /// callbacks, so only dragging is wired for it. onNameText is bound to _nameButton, and
        /// onNameButton is bound to _change.
        /// </summary>
        public void Listen(Action<int, IStorage> onCell, Action<int, IStorage> onDrag, Action<int, IStorage> onBeltClick,
            Action<int, IStorage> onBeltDrag, Action onBackpack, Action onNameText, Action onNameButton, UIDragItem dragItem)
        {
            _itemsRight.Listen(onCell, onDrag, dragItem);
            _belt.Listen(onBeltClick, onBeltDrag, dragItem);
            _itemsLeft.Listen(null, null, dragItem);
            _backpack.Listen(onBackpack);
            _nameButton.Listen(onNameText);
            _change.Listen(onNameButton);
            // Moves the backpack button's parent to the end of its sibling list so it draws above
            // its siblings.
            _backpack.transform.parent.transform.SetAsLastSibling();

        }

        public override void Unlisten()
        {
            base.Unlisten();
            _backpack.Unlisten();
            _nameButton.Unlisten();
            _change.Unlisten();
        }

        /// <summary>
        /// Health is divided as a float, so 30 of 120 sets the slider to 0.25 and the label to
        /// "30/120". A maxHealth of zero gives a non-finite float, not an exception.
        /// </summary>
        public void Set(string playerName, int health, int maxHealth)
        {
            _playerName.text = playerName;
            _health.value = (float)health/maxHealth;
            _healthAmount.text = health + "/" + maxHealth;

        }
        
        
        /// <summary>
        /// Only the right-hand and belt displays are redrawn here; the left display is not.
        /// </summary>
        public void Refresh()
        {
            _itemsRight.Refresh();
            _belt.Refresh();
        }

        /// <summary>
        /// The index must fall inside the right-hand display's Cells, or the lookup throws.
        /// </summary>
        public void SetSprite(int index, string sprite)
        {
            _itemsRight.Cells[index].SetBackground(sprite);
        }
    }
}
