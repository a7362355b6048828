using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the islands, the sea map and travel.
    /// </summary>
    public class IslandsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
