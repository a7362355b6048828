/*
 * Builds the player-side part of the "Game" scene's container: HUD panels as manager and view
 * pairs, the action-button activities and the hook, the player body with movement and map panning,
 * and inventory intake. Views are new components on new GameObjects, not scene objects. HudStart,
 * bound here, attaches the panels once the container has started.
 */
using DefaultNamespace.Survival.StopTraining;
using Quests.UI;
using Survival.Activities;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Map;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Binds the managers, views and data of the player, the HUD, inventory intake, experience and analytics.
    /// </summary>
    public class HudInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Each pair binds the manager as one instance under its interfaces and its own type,
            // and the view as a component on a fresh GameObject; HudStart later attaches these
            // managers to the HUD.
            Panel<HudControlsManager, UIHudControlsPanel>();
            Panel<HudDamageManager, UIHudDamagePanel>();
            Panel<ExpirienceManager, UIHudStatusBar>();
            Panel<HudBeltManager, UIHudBeltPanel>();
            Container.Bind<UIHudMarkerView>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<StopTrainingManager>().AsSingle();
            // Only the interfaces are bound, so Zenject calls HudStart.Initialize once after the
            // container is built, and nothing can inject HudStart by its own type.
            Container.BindInterfacesTo<HudStart>().AsSingle();

            // Both bindings add to IActivity, so a consumer asking for a list of IActivity gets
            // both Consume and Boat.
            Container.Bind<IActivity>().To<Consume>().AsSingle();
            Container.Bind<IActivity>().To<Boat>().AsSingle();
            Container.BindInstance(new Boat.Settings());
            Container.BindInterfacesAndSelfTo<Hook>().AsSingle();
            Container.Bind<HookDrawer>().FromComponentInNewPrefab(Resources.Load<HookDrawer>("Hook")).AsSingle();
            // The sea is instantiated at once while bindings install, outside the container, so
            // its components are not injected and a new sea is made each time this installer runs.
            Object.Instantiate(Resources.Load<GameObject>("Sea"));

            // AsSingle makes Player() run only once, on first resolve, so the scene has a single
            // player body.
            Container.Bind<Movement>().FromMethod(_ => Player()).AsSingle();
            Container.BindInstance(Resources.Load<MovementControllerSettings>("MovementControllerSettings"));
            Container.BindInterfacesAndSelfTo<MovementController>().AsSingle();
            Container.Bind<MapPanView>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<Dummy>().FromNewComponentOnNewGameObject().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanController>().AsSingle();

            // NonLazy builds the observer when the container starts, even if nothing injects it.
            Container.BindInterfacesAndSelfTo<InventoryObserver>().AsSingle().NonLazy();
            Container.Bind<UINotEnoughSpacePopup>().FromMethod(_ => Hidden<UINotEnoughSpacePopup>()).AsSingle();
            Container.Bind<PickablesManager>().AsSingle();
            Container.Bind<DebugErrorToAnalytic>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        }

        /// <summary>
        /// TView has no constraint here, but FromNewComponentOnNewGameObject needs it to be a
        /// Component type.
        /// </summary>
        private void Panel<TManager, TView>()
        {
            Container.BindInterfacesAndSelfTo<TManager>().AsSingle();
            Container.Bind<TView>().FromNewComponentOnNewGameObject().AsSingle();
        }

        /// <summary>The player's body, as the scene holds it: tagged, with a collider and the hand that throws the hook.</summary>
        private static Movement Player()
        {
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<CapsuleCollider>();
            var hand = new GameObject("Hand").AddComponent<HandTag>().transform;
            // With worldPositionStays false the local position is kept, so the hand sits 1.4 units
            // above the player's origin wherever the body later moves.
            hand.SetParent(player.transform, false);
            hand.localPosition = new Vector3(0, 1.4f, 0);
            return player.AddComponent<Movement>();
        }

        /// <summary>A scene view that starts hidden, as the windows' views do.</summary>
        private static T Hidden<T>() where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            // The object is deactivated before AddComponent, so the component's Awake and OnEnable
            // do not run until the popup is first activated.
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }
    }
}
