/*
 * Shows a popup offering missing items for coins or for a rewarded video. Open only stores the
 * caller's Data, and Show reads its cost and items, so Open must come before Show. Listen ties the
 * view's three buttons to the handlers: close fires the back signal, while video and coins fire it
 * and then run the matching callback from Data.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// Popup offering the missing items for coins or for a rewarded video.
    /// </summary>
    public class ItemsPurchaseWithVideoManager : AbstractWindowManager, IOpen<ItemsPurchaseWithVideoManager.Data>, IPopUp
    {
        private readonly UIItemPurchseWithVideoPopup _view;
        private readonly OnBack _onBack;
        private Data _data;

        public ItemsPurchaseWithVideoManager(UIItemPurchseWithVideoPopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public void Open(Data value)
        {
            _data = value;
        }

        public override void Show()
        {
            _view.SetCost(_data.Cost);
            _view.SetCells(_data.Items);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnCoins, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// The back signal fires before the callback, so a null OnVideo throws only after the back
        /// signal has fired.
        /// </summary>
        private void OnVideo()
        {
            OnClose();
            _data.OnVideo();
        }

        private void OnCoins()
        {
            OnClose();
            _data.OnCoins();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Cost goes to the view's price and Items to its cells.
        /// </summary>
        public class Data
        {
            public int Cost;
            public List<Ingredient> Items;
            public Action OnCoins;
            public Action OnVideo;
        }
    }
}
