using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, signals, views and data of the "Game" scene.
    /// </summary>
    public class GameInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
