using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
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
    public class BackpackManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UIBackpackWindow _view;
        private readonly OnBack _onBack;
        private readonly ScreenStateChange _screenState;
        private readonly List<IBackpack> _panels;

        private List<IBackpack> _shown = new List<IBackpack>();

        public BackpackManager(UIBackpackWindow view, OnBack onBack, ScreenStateChange screenState,
            List<IBackpack> panels) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _screenState = screenState;
            _panels = panels;
        }

        public void Open(string uid)
        {
            foreach (var panel in _shown)
            {
                panel.Detach();
            }

            // The player's inventory is shown beside a chest's or a stranger's panel.
            _shown = _panels.Where(p => p.Uid == uid || p.Uid == "InventoryInfoNEW").ToList();
        }

        public override void Show()
        {
            foreach (var panel in _shown)
            {
                panel.Attach(_view.PanelsRoot);
            }

            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(() =>
            {
                foreach (var panel in _shown)
                {
                    panel.Detach();
                }

                onComplete();
            });
            // However it closes (its close button or a panel going back), the screen is the game's again.
            _screenState.Fire(ScreenState.None);
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
            foreach (var panel in _shown)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            base.Unlisten();
            foreach (var panel in _shown)
            {
                panel.Unlisten();
            }
        }

        private void OnClose()
        {
            _onBack.Fire();
            _screenState.Fire(ScreenState.None);
        }
    }
}
