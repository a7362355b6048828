/*
 * Fills a UIAlertPopup with a localized header and a message looked up by key in a configured
 * section, and closes by firing OnBack. The public constructor fixes the alert header and section,
 * and subclasses pass their own through the protected constructor.
 */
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
        private readonly string _header;
        private readonly string _section;

        public AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization)
            : this(view, onBack, localization, "Popups.Alert.Header", "Alert")
        {
        }

        protected AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization, string header,
            string section) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _header = header;
            _section = section;
        }

        public void Open(string key)
        {
            // Open only sets the texts. The header is looked up by its stored key, while the
            // message uses the stored section plus the caller's key.
            _view.Set(_localization.Get(_header), _localization.Get(_section, key));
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
