using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.RatingRaft;
using Regions.Managers;
using Survival.Activities;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Windows.Panels;
using UnityEngine;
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
            Panel<CraftRecipesStudiedManager, UICraftRecipesStudiedPanel>(Container);
            Panel<CraftStudiedInfoManager, UICraftStudiedInfoPanel>(Container);
            Panel<RecipesUpgradableManager, UIRecipesUpgradablePanel>(Container);
            Panel<StationUpgradableManager, UIStationUpgradablePanel>(Container);
            Container.Bind<ProcessesManager>().AsSingle();
            Container.Bind<RadarManager>().AsSingle();

            Container.Bind<Builder>().AsSingle();
            Container.Bind<BuilderPreviewManager>().AsSingle();
            Container.Bind<WoodChop>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<GraphicsSetting>().AsSingle();
            Container.Bind<RatingRaftManager>().AsSingle().NonLazy();

            Container.Bind<AudioPlayer>().FromNewComponentOnNewGameObject().AsSingle();
            // Build looks through the main camera, the player's, which comes with the player's body.
            Container.BindInterfacesAndSelfTo<Build>().FromMethod(c =>
            {
                c.Container.Resolve<Movement>();
                return c.Container.Instantiate<Build>();
            }).AsSingle().NonLazy();
            Container.Bind<BuilderHelper>().AsSingle().NonLazy();
            Container.Bind<PlayerTurn>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<Axe>().AsSingle();

            Container.BindInterfacesAndSelfTo<CraftingStart>().AsSingle();
        }

        /// <summary>
        /// A panel (or a window) and its view; the view starts hidden, as a detached panel is, until it is attached.
        /// </summary>
        internal static void Panel<TManager, TView>(DiContainer container) where TView : Component
        {
            container.BindInterfacesAndSelfTo<TManager>().AsSingle();
            container.Bind<TView>().FromMethod(c =>
            {
                var view = new GameObject(typeof(TView).Name);
                view.SetActive(false);
                view.AddComponent<TView>();
                c.Container.InjectGameObject(view);
                return view.GetComponent<TView>();
            }).AsSingle();
        }
    }
}
