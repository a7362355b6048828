using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells that the status is full and that the named storage (FoodStorage, WaterStorage) can be upgraded to hold more.
    /// </summary>
    public class GoToStatusStoragePopupManager : TextPopupManager, IOpen<string>
    {
        public GoToStatusStoragePopupManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base("Popups.GoToStatusStorage", view, localization, onBack)
        {
        }

        public void Open(string value)
        {
            Show(Text(value));
        }
    }
}
