using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Full-screen window that hosts panels: they are attached under its panel root; its close
    /// button and close path leave the window.
    /// </summary>
    public class UIPanelsWindow : AbstractWindowPrefab
    {
        [SerializeField]
        private Transform _panels;
        [SerializeField]
        private UISimpleButton _close;

        public Transform PanelsRoot => _panels;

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
