/*
 * Popup announcing the latest update. Each Show first fills the alert view with the header and
 * description from the "Popups.UpdatesAnnounce" localization section and only then calls the base
 * Show, so the texts are fresh every time it appears. It has no Open, and its single close button
 * fires OnBack.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views;

namespace Survival.Windows
{
    /// <summary>
    /// Tells the player what the last update of the game brought.
    /// </summary>
    public class UpdatesAnnounceManager : AbstractWindowManager, IPopUp
    {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public UpdatesAnnounceManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Show()
        {
            _view.Set(_localization.Get("Popups.UpdatesAnnounce", "Header"),
                _localization.Get("Popups.UpdatesAnnounce", "Description"));
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
