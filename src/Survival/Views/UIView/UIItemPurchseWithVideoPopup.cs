/*
 * Sliding purchase popup that offers a video option and a coins option. It shows the coin cost, a
 * description and up to one result slot per ingredient. Listen brings the popup to the front and
 * binds the video, coins and close buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Widgets.UI.Button;
using Things;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIItemPurchseWithVideoPopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private UISimpleButton _videoButton;
        [SerializeField]
        private UISimpleButton _coinsButton;
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UIUpgradableResultSlot[] _cells;


        public void Listen(Action onVideo, Action onCoins, Action onClose)
        {
            // Moves the popup last among its siblings so it draws above them.
            transform.SetAsLastSibling();
            _videoButton.Listen(onVideo);
            _coinsButton.Listen(onCoins);
            _closeButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            _coinsButton.Unlisten();
        }

        public void SetCost(int cost)
        {
            _cost.text = cost.ToString();
        }

        public void SetVisibleVideoButton(bool visible)
        {
            _videoButton.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Shows only as many cells as there are items. For example, with 4 cells and 2 items,
        /// cells 0 and 1 are filled and cells 2 and 3 are hidden. Items beyond the cell count are
        /// not shown.
        /// </summary>
        public void SetCells(List<Ingredient> items)
        {
            for (var i = 0; i < _cells.Length; i++)
            {
                _cells[i].gameObject.SetActive(i < items.Count);
                if(i < items.Count)
                    _cells[i].Set(items[i].Item, items[i].Amount, true, false, -1);
            }
        }

        public void SetDescription(string text)
        {
            _description.text = text;
        }
    }
}
