using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    /// <summary>
    /// The interface drawn over the sea map: its close button.
    /// </summary>
    public class UIMapWindowInterface : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }
    }
}
