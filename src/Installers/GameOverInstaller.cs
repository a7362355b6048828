using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the bank and the start of the "GameOver" scene, whose core comes from GameInstaller.
    /// </summary>
    public class GameOverInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<GameOverStart>().AsSingle();
        }
    }
}
