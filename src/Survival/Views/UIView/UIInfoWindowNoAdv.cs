/*
 * Sliding window with an ok button and a close button. The close action is also registered through
 * the inherited ListenClose.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIInfoWindowNoAdv : SlidingWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _okButton;
        [SerializeField]
        private UISimpleButton _closeButton;

        public void Listen(Action onOk, Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);

            _okButton.Listen(onOk);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }
    }
}
