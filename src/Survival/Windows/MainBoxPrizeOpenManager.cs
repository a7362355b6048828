/*
 * Shows one won prize in a popup, with an optional line saying which reopening it was. Both
 * buttons go back. Close first runs the prize's own OnClose callback, while the "again" button
 * only goes back. Open must come before any button press, because OnClose reads the stored prize.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Boxes;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    public class MainBoxPrizeOpenManager: AbstractWindowManager, IOpen<MainBoxPrizeOpenManager.PrizeForMainBox>,IPopUp
    {
        private readonly UIMainBoxPrizeOpen _view;
        private readonly LocalizationManager _localization;
        private readonly BoxSetting _setting;
        private readonly OnBack _onBack;
        private PrizeForMainBox _prize;

        public MainBoxPrizeOpenManager(UIMainBoxPrizeOpen view, LocalizationManager localization, BoxSettings settings, 
            OnBack onBack) : base(view)
        {
            _view = view;
            _localization = localization;
            _onBack = onBack;
            _setting = settings.Get("MainBox");
        }

        public override void Listen()
        {
            _view.Listen(OnAgain,OnClose);
        }

        private void OnClose()
        {
            _prize.OnClose?.Invoke();
            _onBack.Fire();
        }
        
        private void OnAgain()
        {
            _onBack.Fire();
        }

        public void Open(PrizeForMainBox value)
        {
            _prize = value;
            // A negative AgainCount hides the text; otherwise the localized pattern gets the count
            // and the total number of steps, for example 2 and 5 for a table of 5 costs.
            if (value.AgainCount < 0)
            {
                _view.HideAgainText();
            }
            else
            {
                _view.SetAgainText(string.Format(_localization.Get("MainBox","Reopen"), value.AgainCount,_setting.Costs.Length));
            }

            _view.SetItem(value.Item, value.Count);
        }
        
        /// <summary>
        /// AgainCount below zero means the popup shows no reopen text; OnClose is optional and may
        /// be null.
        /// </summary>
        public class PrizeForMainBox
        {
            public readonly int AgainCount;
            public readonly Item Item;
            public readonly int Count;
            public readonly Action OnClose;

            public PrizeForMainBox(int againCount, Item item, int count, Action onClose = null)
            {
                AgainCount = againCount;
                Item = item;
                Count = count;
                OnClose = onClose;
            }
        }
    }
}
