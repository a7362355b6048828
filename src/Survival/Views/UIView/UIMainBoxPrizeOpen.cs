/*
 * Prize reveal window that shows one item slot, an optional "again" caption, an again button and
 * several close buttons that share one callback.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using Things.Models;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIMainBoxPrizeOpen : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton[] _closeButtons;

        [SerializeField]
        private UISimpleButton _againButton;
        
        [SerializeField]
        private Text _againText;


        [SerializeField]
        private UIUpgradableResultSlot _itemSlot;
        
        


        public void SetItem(Item item, int count)
        {
            _itemSlot.Set(item, count, true, false, -1);
        }

        /// <summary>
        /// The caption is activated before its text is set, so a caption hidden by HideAgainText
        /// shows again.
        /// </summary>
        public void SetAgainText(string text)
        {
            _againText.Activate();
            _againText.text = text;
        }

        public void HideAgainText()
        {
            _againText.Deactivate();
        }
        
        /// <summary>
        /// Every close button in the array calls the same close action.
        /// </summary>
        public void Listen(Action again, Action close)
        {
            _againButton.Listen(again);
            foreach (var c in _closeButtons)
            {
                c.Listen(close);
            }
        }

        public override void Unlisten()
        {
            _againButton.Unlisten();
            foreach (var c in _closeButtons)
            {
                c.Unlisten();
            }
        }
    }
}
