using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// The backpack window, opened with the Uid of the backpack panel to show (the player's
    /// inventory, a chest, a stranger's offer...).
    /// </summary>
    public class BackpackManager : PanelsWindowManager, IOpen<string>
    {
        private readonly ScreenStateChange _screenState;
        private readonly List<IBackpack> _panels;

        private List<IBackpack> _shown = new List<IBackpack>();

        public BackpackManager(UIBackpackWindow view, OnBack onBack, ScreenStateChange screenState,
            List<IBackpack> panels) : base(view, onBack)
        {
            _screenState = screenState;
            _panels = panels;
        }

        protected override IEnumerable<IPanel> Panels => _shown;

        public void Open(string uid)
        {
            foreach (var panel in _shown)
            {
                panel.Detach();
            }

            // The player's inventory is shown beside a chest's or a stranger's panel.
            _shown = _panels.Where(p => p.Uid == uid || p.Uid == "InventoryInfoNEW").ToList();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(onComplete);
            // However it closes (its close button or a panel going back), the screen is the game's again.
            _screenState.Fire(ScreenState.None);
        }

        protected override void OnClose()
        {
            base.OnClose();
            _screenState.Fire(ScreenState.None);
        }
    }
}
