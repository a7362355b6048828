/*
 * Subclasses pass a text-table section and call Show with a body text. The header comes from that
 * section's Header key, and the button label from Buttons Ok.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// A popup with the header and a text of its section of the text table and an ok button that
    /// closes it.
    /// </summary>
    public abstract class TextPopupManager : AbstractWindowManager, IPopUp
    {
        private readonly string _section;
        private readonly UIGoToStatusStoragePopup _view;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;

        protected TextPopupManager(string section, UIGoToStatusStoragePopup view, LocalizationManager localization,
            OnBack onBack) : base(view)
        {
            _section = section;
            _view = view;
            _localization = localization;
            _onBack = onBack;
        }

        protected string Text(string key)
        {
            // Reads the key from this popup's own section, so a subclass gets its texts by passing
            // only the key.
            return _localization.Get(_section, key);
        }

        protected void Show(string text)
        {
            _view.Refresh(Text("Header"), text, _localization.Get("Buttons", "Ok"));
        }

        public override void Listen()
        {
            // The same handler serves both callbacks the view takes, so either one just fires
            // OnBack.
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
