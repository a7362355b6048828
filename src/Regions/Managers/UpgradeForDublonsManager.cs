/*
 * Shows the dublon count in the section's Description text, with the count replacing the {0}
 * placeholder.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Regions.Managers
{
    /// <summary>
    /// Tells how many dublons the next station level costs.
    /// </summary>
    public class UpgradeForDublonsManager : TextPopupManager, IOpen<int>
    {
        public UpgradeForDublonsManager(UIGoToStatusStoragePopup view, LocalizationManager localization, OnBack onBack)
            : base("Popups.UpgradeForDublons", view, localization, onBack)
        {
        }

        public void Open(int value)
        {
            // string.Format throws if Description holds a placeholder index above {0}.
            Show(string.Format(Text("Description"), value));
        }
    }
}
