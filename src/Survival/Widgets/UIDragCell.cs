/*
 * Draws one storage cell and relays its input. Set reads the icon and quantity from a Cell. Listen
 * stores the tap, drag-start and drop actions that the button and the two pointer methods call.
 * Unlisten clears them, so any later events do nothing.
 */
using System;
using Containers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// One storage cell on screen: the item icon and quantity; a tap selects it and a drop moves
    /// the dragged item onto it.
    /// </summary>
    public class UIDragCell : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Button _button;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _quantity;

        private Action _onBeginDrag;
        private Action _onDrop;

        public void Listen(Action onClick, Action onBeginDrag, Action onDrop)
        {
            // Old listeners are removed first, so calling Listen again replaces the click action
            // instead of adding a second one.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(onClick.Invoke);
            _onBeginDrag = onBeginDrag;
            _onDrop = onDrop;
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
            _onBeginDrag = null;
            _onDrop = null;
        }

        public void Set(Cell cell)
        {
            // A null cell and a cell with no Thing both count as empty, which hides the icon and
            // blanks the quantity.
            var empty = cell == null || cell.Thing == null;
            _icon.gameObject.SetActive(!empty);
            if (!empty)
                _icon.SetSprite(cell.Thing.Icon);
            // The count shows only from 2 up: a quantity of 1 gives an empty text, and 5 gives
            // "5".
            _quantity.text = empty || cell.Quantity < 2 ? string.Empty : cell.Quantity.ToString();
        }

        public void SetBackground(string sprite)
        {
            _background.SetSprite(sprite);
        }

        /// <summary>
        /// Only forwards to the action given to Listen.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            _onBeginDrag?.Invoke();
        }

        public void OnDrop(PointerEventData eventData)
        {
            _onDrop?.Invoke();
        }
    }
}
