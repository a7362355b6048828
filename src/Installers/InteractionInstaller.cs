/*
 * Builds the interaction part of the "Game" container: the interaction object data from Resources,
 * the manager and activity that reach objects, the item-exchange and container windows with their
 * views, and the local push pieces. Views made by View come up inactive and are injected as a
 * whole GameObject. The drag item, the inventory highlight and the push listener are plain new
 * components.
 */
using DefaultNamespace.InteractionObjects.InteractionWithItems;
using InteractableInterface.StandartView;
using InteractionObjects;
using InteractionObjects.Windows.InteractionWithItems;
using InteractionObjects.Windows.Managers;
using InteractionObjects.Windows.View;
using LocalPushNotification.StationPush;
using Push.Local;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Windows.Panels;
using UnityEngine;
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
            Container.BindInstance(Resources.Load<InteractionObjectsDatabase>("InteractionObjects"));
            Container.Bind<InteractionManager>().AsSingle();
            // NonLazy creates the activity at container start; its constructor subscribes to
            // InteractionEnable, so it listens from the start rather than from its first use.
            Container.BindInterfacesAndSelfTo<InteractionActivity>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<InteractionWithItemsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SomebodyGiveYouItemManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UnknownContainerManager>().AsSingle();
            // Each view is built by View with this container passed in, so the [Inject] members on
            // the view's GameObject are filled from this scene's container; AsSingle keeps one
            // view per type.
            Container.Bind<UIInteractionWithItem>().FromMethod(c => View<UIInteractionWithItem>(c.Container)).AsSingle();
            Container.Bind<UIDropContainerPanel>().FromMethod(c => View<UIDropContainerPanel>(c.Container)).AsSingle();
            Container.Bind<UIUnknownContainer>().FromMethod(c => View<UIUnknownContainer>(c.Container)).AsSingle();
            Container.BindInterfacesAndSelfTo<InventoryInfoManagerNEW>().AsSingle();
            Container.Bind<UIInventoryInfoPanelNEW>().FromMethod(c => View<UIInventoryInfoPanelNEW>(c.Container)).AsSingle();
            Container.Bind<UIDragItem>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<InteractableSelecterInventory>().FromNewComponentOnNewGameObject().AsSingle();

            Container.Bind<LocalPushController>().AsSingle();
            Container.Bind<LocalPushManager>().AsSingle();
            // NonLazy makes the listener's GameObject exist from scene start, not only once
            // something asks for it.
            Container.Bind<StationPushListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        }

        /// <summary>
        /// A panel's view as its prefab gives it: made hidden, with every component in it injected.
        /// </summary>
        private static T View<T>(DiContainer container) where T : MonoBehaviour
        {
            var gameObject = new GameObject(typeof(T).Name);
            // The object is deactivated before the component is added, so the view's Awake and
            // OnEnable wait until the window shows it.
            gameObject.SetActive(false);
            var view = gameObject.AddComponent<T>();
            // InjectGameObject fills the injected members of every component on the object, the
            // view included, before the view is returned.
            container.InjectGameObject(gameObject);
            return view;
        }
    }
}
