/*
 * Price confirmation popup. Open stores the Data and shows its Value. Listen wires the yes and no
 * buttons, and either answer fires OnBack.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows.Popup.OfferPopup
{
    /// <summary>
    /// Offer popup: shows the price and runs the yes action when accepted; both answers close it.
    /// </summary>
    public class ItemsPurchasePopupManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        public class Data
        {
            public Action OnYes;
            public int Value;
        }

        private readonly UIItemsPurchasePopup _view;
        private readonly OnBack _onBack;

        private Data _data;

        public ItemsPurchasePopupManager(UIItemsPurchasePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public void Open(Data data)
        {
            _data = data;
            _view.Refresh(data.Value);
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        private void OnYes()
        {
            // The popup is closed before the caller's OnYes runs. Open must have set _data before
            // a yes, or there is no action to call.
            _onBack.Fire();
            _data.OnYes();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }
    }
}
