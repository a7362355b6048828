using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells that the status is full and that building the named storage (FoodStorage, WaterStorage) keeps the rest.
    /// </summary>
    public class BuildStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private const string Section = "Popups.BuildStatusStorage";

        private readonly UIGoToStatusStoragePopup _view;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;

        public BuildStatusStoragePopupManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base(view)
        {
            _view = view;
            _localization = localization;
            _onBack = onBack;
        }

        public void Open(string value)
        {
            _view.Refresh(_localization.Get(Section, "Header"), _localization.Get(Section, value), _localization.Get("Buttons", "Ok"));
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
