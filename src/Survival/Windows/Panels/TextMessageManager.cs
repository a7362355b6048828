/*
 * Shows a localized text on the HUD. It subscribes to the show and hide signals in its
 * constructor, so it reacts whether or not Listen and Unlisten are called; both are empty. OnShow
 * looks up the key and passes the text to the view.
 */
using System;
using Acme.Localization.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Shows on the HUD the localised text of ShowTextMessage until HideTextMessage.
    /// </summary>
    public class TextMessageManager : IHud
    {
        private readonly UITextMessagePanel _view;
        private readonly LocalizationManager _localization;

        public TextMessageManager(UITextMessagePanel view, TextMessageSignals signals, LocalizationManager localization)
        {
            _view = view;
            _localization = localization;

            signals.Show.Listen(OnShow);
            signals.Hide.Listen(_view.Hide);
        }

        public string Uid => "TextMessage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Attaching always starts hidden, so a message shown before a re-attach does not
            // reappear.
            _view.Hide();
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void OnShow(string key, Action onClose)
        {
            _view.Show(_localization.Get(key));
        }
    }
}
