using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Acme.Market;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the services that live across scenes: save data, analytics, texts, A/B test, market
    /// and ads.
    /// </summary>
    public class ProjectInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<DataService>().AsSingle();
            Container.Bind<AnalyticsManager>().AsSingle();
            Container.Bind<LocalizationManager>().AsSingle();
            Container.Bind<AbTestManager>().AsSingle();
            Container.Bind<MarketController>().AsSingle();
            Container.Bind<AdvertiseManager>().AsSingle();
        }
    }
}
