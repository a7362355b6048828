using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Question popup with a header, a description and yes/no buttons; the close cross and the
    /// window's close path answer no.
    /// </summary>
    public class YesNoPopup : SlidingWindowPrefab
    {
        private const string GRAY = "button_gray";
        private const string GREEN = "button_green";
        private const string RED = "button_red";

        [SerializeField]
        private Text _header;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private UISimpleButton _yesButton;
        [SerializeField]
        private UISimpleButton _noButton;
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private Image _yesImage;
        [SerializeField]
        private Image _noImage;

        private bool _gray;
        private bool _noGreen;

        public void Listen(Action onYes, Action onNo)
        {
            _yesButton.Listen(onYes);
            _noButton.Listen(onNo);
            _closeButton.Listen(onNo);
            ListenClose(onNo);
        }

        public override void Unlisten()
        {
            _yesButton.Unlisten();
            _noButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void Refresh(string description, string header)
        {
            _description.text = description;
            _header.text = header;
        }

        /// <summary>
        /// Gray buttons keep both answers neutral; otherwise yes is green and no is red.
        /// </summary>
        public void SetGrayButtons(bool gray)
        {
            _gray = gray;
            RefreshColors();
        }

        /// <summary>
        /// Makes the "no" button the green (recommended) one.
        /// </summary>
        public void SetNoGreen(bool green)
        {
            _noGreen = green;
            RefreshColors();
        }

        private void RefreshColors()
        {
            _yesImage.SetSprite(_gray ? GRAY : GREEN);
            _noImage.SetSprite(_noGreen ? GREEN : _gray ? GRAY : RED);
        }
    }
}
