using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the services that live across scenes.
    /// </summary>
    public class ProjectInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
