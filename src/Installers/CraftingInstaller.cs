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
            Panel<CraftRecipesStudiedManager, UICraftRecipesStudiedPanel>();
            Panel<CraftStudiedInfoManager, UICraftStudiedInfoPanel>();
            Panel<RecipesUpgradableManager, UIRecipesUpgradablePanel>();
            Panel<StationUpgradableManager, UIStationUpgradablePanel>();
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
        /// A panel and its view; the view starts hidden, as a detached panel is, until it is attached.
        /// </summary>
        private void Panel<TManager, TView>() where TView : Component
        {
            Container.BindInterfacesAndSelfTo<TManager>().AsSingle();
            Container.Bind<TView>().FromMethod(c =>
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
