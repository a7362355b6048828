/*
 * Lottery box window with prize slots, a countdown timer, and close, cross and three alternative
 * open buttons. SetCost picks which open button is shown from a coded cost, SetClose hides all of
 * them, and SetTimer switches the window into countdown mode. SetPrizes fills the slots from the
 * start of the array.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Tutorial;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UILotteryBoxWindow : AbstractWindowPrefab
    {
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;
        [SerializeField]
        private Text _timer;
        [SerializeField,Header("Buttons")]
        private UISimpleButton _close;
        [SerializeField]
        private UISimpleButton _cross;
        [SerializeField]
        private UISimpleButton _openFree;
        [SerializeField]
        private UISimpleButton _openVideo;
        [SerializeField]
        private UISimpleButton _open;
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private Text _description;

        public void Listen(Action onClose, Action onCross, Action onOpenFree, Action onOpenVideo, Action onOpen)
        {
            _close.Listen(onClose);
            _cross.Listen(onCross);
            _openFree.Listen(onOpenFree);
            _openVideo.Listen(onOpenVideo);
            _open.Listen(onOpen);
            // The description label is hidden each time the window is bound.
            _description.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cross.Unlisten();
            _openFree.Unlisten();
            _openVideo.Unlisten();
            _open.Unlisten();
        }

        /// <summary>
        /// Each call shows the close button and hides the timer, then reads the coded cost. A cost
        /// of 0 shows the video button, -1 shows the free button, and any other value shows the
        /// paid button with that number. For example, 50 shows the paid button labelled "50".
        /// </summary>
        public void SetCost(int cost)
        {
            _close.Activate();
            _timer.Deactivate();
            if (cost == 0)
            {
                _openFree.Deactivate();
                _openVideo.Activate();
                _open.Deactivate();
            }
            else if (cost == -1)
            {
                _openFree.Activate();
                _openVideo.Deactivate();
                _open.Deactivate();
            }
            else
            {
                _openFree.Deactivate();
                _openVideo.Deactivate();
                _open.Activate();
                _cost.text = cost.ToString();
            }
        }

        /// <summary>
        /// Hides all three open buttons and leaves the close button and the timer as they are.
        /// </summary>
        public void SetClose()
        {
            _openFree.Deactivate();
            _openVideo.Deactivate();
            _open.Deactivate();
        }

        /// <summary>
        /// The first call, while the timer is hidden, only switches to countdown mode: it shows the
        /// timer and hides the close and open buttons without writing the text. Later calls update
        /// the text.
        /// </summary>
        public void SetTimer(string timer)
        {
            if (_timer.isActiveAndEnabled)
            {
                _timer.text = timer;
            }
            else
            {
                _timer.Activate();
                _close.Deactivate();
                _openFree.Deactivate();
                _openVideo.Deactivate();
                _open.Deactivate();
            }
        }

        /// <summary>
        /// All slots are hidden first, then the first prizes.Count slots are filled. More prizes
        /// than slots makes the indexing throw.
        /// </summary>
        public void SetPrizes(List<MainBoxPrizeOpenManager.PrizeForMainBox> prizes)
        {
            foreach (var slot in _slots)
            {
                slot.Deactivate();
            }
            
            for (var i = 0; i < prizes.Count; i++)
            {
                _slots[i].Activate();
                _slots[i].Set(prizes[i].Item, prizes[i].Count, true, true, -1);
            }
        }
    }
}
