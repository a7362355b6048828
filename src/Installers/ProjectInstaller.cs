using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Acme.Market;
using Acme.Merchant;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the services that live across scenes: save data, analytics, texts, A/B test, market
    /// with the merchant's goods, and ads.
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
            Container.BindInstance(Resources.Load<GoodsList>("GoodsList"));
            Container.Bind<AdvertiseManager>().AsSingle();
        }
    }
}
