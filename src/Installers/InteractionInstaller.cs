using Push.Local;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the interaction objects and the local pushes.
    /// </summary>
    public class InteractionInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<LocalPushController>().AsSingle();
            Container.Bind<LocalPushManager>().AsSingle();
        }
    }
}
