/*
 * A panels window whose only panel is the regular IAP offers. PanelsWindowManager attaches,
 * listens to and detaches it. Each read of Panels builds a new one-element array.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The bank window: the coin offers panel.
    /// </summary>
    public class BankManager : PanelsWindowManager
    {
        private readonly RegularIAPsManager _iaps;

        public BankManager(UIBankWindow view, OnBack onBack, RegularIAPsManager iaps) : base(view, onBack)
        {
            _iaps = iaps;
        }

        protected override IEnumerable<IPanel> Panels => new IPanel[] { _iaps };
    }
}
