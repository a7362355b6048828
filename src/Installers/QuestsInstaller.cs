using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the quests and the tutorial.
    /// </summary>
    public class QuestsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
