using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views;

namespace Survival.Windows
{
    /// <summary>
    /// Popup that asks for the player's attention (e.g. no internet), opened with its message key.
    /// </summary>
    public class AlertAttentionPopupManager : AlertPopupManager
    {
        public AlertAttentionPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization)
            : base(view, onBack, localization, "Popups.Alert.Attention", "Attention")
        {
        }
    }
}
