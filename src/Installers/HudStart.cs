using Acme.Gui;
using Survival.Views.Panels;
using Survival.Windows.Panels;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Shows the HUD at the start, as the scene's HUD holds it: attaches the controls, damage and
    /// belt panels to the HUD controller and puts the status bar, which its manager does not
    /// attach, under it.
    /// </summary>
    public class HudStart : IInitializable
    {
        private readonly UIHudController _hud;
        private readonly UIHudStatusBar _statusBar;
        private readonly HudControlsManager _controls;
        private readonly HudDamageManager _damage;
        private readonly HudBeltManager _belt;

        public HudStart(UIHudController hud, UIHudStatusBar statusBar, HudControlsManager controls,
            HudDamageManager damage, HudBeltManager belt)
        {
            _hud = hud;
            _statusBar = statusBar;
            _controls = controls;
            _damage = damage;
            _belt = belt;
        }

        public void Initialize()
        {
            _statusBar.Attach(_hud.transform);
            _hud.Attach(_controls);
            _hud.Attach(_damage);
            _hud.Attach(_belt);
        }
    }
}
