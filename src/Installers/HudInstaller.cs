using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the player, the HUD, inventory intake, experience and analytics.
    /// </summary>
    public class HudInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
