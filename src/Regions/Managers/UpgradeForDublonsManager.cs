using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells how many dublons the next station level costs.
    /// </summary>
    public class UpgradeForDublonsManager : AbstractWindowManager, IOpen<int>, IPopUp
    {
        private const string Section = "Popups.UpgradeForDublons";

        private readonly UIGoToStatusStoragePopup _view;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;

        public UpgradeForDublonsManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base(view)
        {
            _view = view;
            _localization = localization;
            _onBack = onBack;
        }

        public void Open(int value)
        {
            _view.Refresh(_localization.Get(Section, "Header"), string.Format(_localization.Get(Section, "Description"), value), _localization.Get("Buttons", "Ok"));
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
