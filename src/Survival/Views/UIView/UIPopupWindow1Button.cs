using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Popup with a close cross and one action button; the close action also answers the
    /// window's own close path.
    /// </summary>
    public class UIPopupWindow1Button : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private UISimpleButton _ok;

        public void Listen(Action onClose, Action onOk)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _ok.Unlisten();
        }
    }
}
