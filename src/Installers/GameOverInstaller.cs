using Survival.Views.UIView;
using Survival.Windows.Panels;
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
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.Bind<UIRegularIAPsPanel>().FromNewComponentOnNewGameObject().AsSingle();

            Container.BindInterfacesTo<GameOverStart>().AsSingle();
        }
    }
}
