/*
 * Binds one shared close callback to every close button and a separate callback to the video
 * button, and sets the window's text label.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIDublonChestOpenView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _text;

        public void Listen(Action onClose, Action onVideo)
        {
            // Every button in the array calls the same onClose, so the window can have any number
            // of close buttons.
            foreach (var c in _close)
                c.Listen(onClose);

            _video.Listen(onVideo);
        }

        public void SetText(string text) {
            _text.text = text;
        }

        public override void Unlisten()
        {
            foreach (var c in _close)
                c.Unlisten();
        }
    }
}
