/*
 * Shows a chest storage in a drag container display, with two buttons for adding cells: one paid,
 * one for a video. The caller sets the storage and wires the click, drag and buy callbacks through
 * Listen. After a purchase it uses the two Refresh overloads: one redraws the cells, the other
 * updates the next price and the cell-count label.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// Chest panel: the chest's cells and the buttons that add chest cells
    /// for dublons or for a video.
    /// </summary>
    public class UIChestPanelExtendable : AbstractPanel
    {
        [SerializeField]
        private UIDragContainerDisplay _chest;
        [SerializeField]
        private UISimpleButton _buyButton;
        [SerializeField]
        private UISimpleButton _videoButton;
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private Text _size;

        public void SetInventory(IStorage storage)
        {
            _chest.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, Action onBuy,
            Action onBuyVideo, UIDragItem dragItem)
        {
            // The click and drag callbacks and the shared drag item all go to the container
            // display.
            _chest.Listen(onClick, onDrag, dragItem);
            _buyButton.Listen(onBuy);
            _videoButton.Listen(onBuyVideo);
        }

        public override void Unlisten()
        {
            _chest.Unlisten();
            _buyButton.Unlisten();
            _videoButton.Unlisten();
        }

        public void Refresh()
        {
            _chest.Refresh();
        }

        public void Refresh(int nextCost, IStorage storage)
        {
            _cost.text = nextCost.ToString();
            // The size label is the storage's current cell count, for example 24 after growing
            // from 20 by 4.
            _size.text = storage.Cells.Length.ToString();
        }

        /// <summary>
        /// Each flag is applied on its own, so both buttons, one of them or neither may show.
        /// </summary>
        public void SetButtonVisible(bool buy, bool video)
        {
            _buyButton.gameObject.SetActive(buy);
            _videoButton.gameObject.SetActive(video);
        }
    }
}
