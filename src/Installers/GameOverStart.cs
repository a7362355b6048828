using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DefaultNamespace;
using Survival.GameOver;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Opens the game-over statistics window with the game-over banner when the scene starts.
    /// </summary>
    public class GameOverStart : IInitializable
    {
        private readonly AdvertiseShow _advertise;
        private readonly OpenSignal<StatisticsWindowManager> _statistics;

        public GameOverStart(AdvertiseShow advertise, WindowsController windows)
        {
            _advertise = advertise;
            _statistics = windows.Window<StatisticsWindowManager>();
        }

        public void Initialize()
        {
            _advertise.ShowBanner(BannerPlace.GameOver);
            _statistics.Fire();
        }
    }
}
