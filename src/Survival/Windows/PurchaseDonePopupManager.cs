/*
 * Purchase confirmation popup. Open turns each reward of the Goods into a line "+<Amount> <name>",
 * looking the name up with the product's Uid as the localization key. It joins the lines with
 * newlines and shows them under the localized "Popups.PurchaseDone" header. Its one button fires
 * OnBack.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Merchant;
using Survival.Views;

namespace Survival.Windows
{
    /// <summary>
    /// Thanks the player for a purchase and lists what it gave.
    /// </summary>
    public class PurchaseDonePopupManager : AbstractWindowManager, IOpen<Goods>, IPopUp
    {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public PurchaseDonePopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(Goods goods)
        {
            // For example, a reward of 50 of a product with Uid Coins gives "+50 " plus the Name
            // entry of Coins, and a Goods with no rewards gives an empty body.
            var rewards = goods.Reward.Select(r => $"+{r.Amount} {_localization.Get(r.Product.Uid, "Name")}");
            _view.Set(_localization.Get("Popups.PurchaseDone", "Header"), string.Join("\n", rewards));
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
