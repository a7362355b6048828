using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells what the station upgrade needs; the argument is the text key (e.g. "UprgadeStation").
    /// </summary>
    public class CraftUpgradableManager : TextPopupManager, IOpen<string>
    {
        public CraftUpgradableManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base("Popups.CraftUpgradable", view, localization, onBack)
        {
        }

        public void Open(string value)
        {
            Show(Text(value));
        }
    }
}
