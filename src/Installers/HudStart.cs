using System.Collections.Generic;
using Acme.Gui;
using Survival;
using Survival.Views.Panels;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Shows the HUD at the start, as the scene's HUD holds it: attaches every HUD panel to the HUD
    /// controller and puts the status bar, which its manager does not attach, under it.
    /// </summary>
    public class HudStart : IInitializable
    {
        private readonly UIHudController _hud;
        private readonly List<IHud> _panels;
        private readonly UIHudStatusBar _statusBar;

        public HudStart(UIHudController hud, List<IHud> panels, UIHudStatusBar statusBar)
        {
            _hud = hud;
            _panels = panels;
            _statusBar = statusBar;
        }

        public void Initialize()
        {
            _statusBar.Attach(_hud.transform);
            foreach (var panel in _panels)
            {
                _hud.Attach(panel);
            }
        }
    }
}
