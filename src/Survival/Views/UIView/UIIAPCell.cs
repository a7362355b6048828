/*
 * Fills one bank offer cell from a goods entry and its matching store item, and forwards the
 * cell's buy click.
 */
using System;
using Acme.Merchant;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// One offer of the bank: the coins it gives, its store price and its buy button.
    /// </summary>
    public class UIIAPCell : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private Text _price;
        [SerializeField]
        private UISimpleButton _buyButton;

        public void Set(Goods goods, IAPItem item)
        {
            // Only the first reward's amount is shown; goods with no reward show an empty amount.
            _amount.text = goods.Reward.Count > 0 ? goods.Reward[0].Amount.ToString() : string.Empty;
            // A null item, which is what the panel passes when no store item matched, leaves the
            // price empty and passes null for the icon.
            _price.text = item != null ? item.Price : string.Empty;
            _icon.SetSprite(item != null ? item.Icon : null);
        }

        public void Listen(Action onBuy)
        {
            _buyButton.Listen(onBuy);
        }

        public void Unlisten()
        {
            _buyButton.Unlisten();
        }
    }
}
