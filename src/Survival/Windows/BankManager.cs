using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The bank window: the coin offers panel.
    /// </summary>
    public class BankManager : AbstractWindowManager
    {
        private readonly UIBankWindow _view;
        private readonly OnBack _onBack;
        private readonly RegularIAPsManager _iaps;

        public BankManager(UIBankWindow view, OnBack onBack, RegularIAPsManager iaps) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _iaps = iaps;
        }

        public override void Show()
        {
            _iaps.Attach(_view.PanelsRoot);
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(() =>
            {
                _iaps.Detach();
                onComplete();
            });
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
            _iaps.Listen();
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _iaps.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
