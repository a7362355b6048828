using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of crafting, the stations, manufactures and building the raft.
    /// </summary>
    public class CraftingInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
