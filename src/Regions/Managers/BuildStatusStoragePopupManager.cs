using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells that the status is full and that building the named storage (FoodStorage, WaterStorage) keeps the rest.
    /// </summary>
    public class BuildStatusStoragePopupManager : TextPopupManager, IOpen<string>
    {
        public BuildStatusStoragePopupManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base("Popups.BuildStatusStorage", view, localization, onBack)
        {
        }

        public void Open(string value)
        {
            Show(Text(value));
        }
    }
}
