/*
 * Popup whose header, description and button caption are filled in by Refresh. Listen binds an ok
 * action and a close action.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIGoToStatusStoragePopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _header;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UISimpleButton _okButton;
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private Text _buttonText;

        public void Listen(Action onOk, Action onClose)
        {
            _okButton.Listen(onOk);
            _closeButton.Listen(onClose);
            // onClose is also registered through the inherited ListenClose, so the close button
            // and the base window's close path call the same handler.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        /// <summary>
        /// All three labels are overwritten on each call; pass the current text for any label that
        /// should stay the same.
        /// </summary>
        public void Refresh(string header, string description, string button)
        {
            _header.text = header;
            _description.text = description;
            _buttonText.text = button;
        }
    }
}
