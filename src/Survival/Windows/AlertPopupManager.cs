using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views;

namespace Survival.Windows
{
    /// <summary>
    /// Popup with a message of the "Alert" section, opened with its key (e.g. "BuildRadar").
    /// </summary>
    public class AlertPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(string key)
        {
            _view.Set(_localization.Get("Popups.Alert.Header"), _localization.Get("Alert", key));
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
