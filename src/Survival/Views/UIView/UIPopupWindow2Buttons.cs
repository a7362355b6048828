/*
 * A popup whose Listen wires its close, cancel and ok buttons to three actions and whose Unlisten
 * clears them.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Popup with a close cross, a cancel and an ok button.
    /// </summary>
    public class UIPopupWindow2Buttons : AbstractWindowPrefab
    {
        [SerializeField]
        protected UISimpleButton _close;
        [SerializeField]
        protected UISimpleButton _cancel;
        [SerializeField]
        protected UISimpleButton _ok;

        public virtual void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            // The window's own close path runs the same action as the close cross.
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
