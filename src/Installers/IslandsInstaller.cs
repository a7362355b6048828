/*
 * Builds the island and sea-travel part of the "Game" container. Data assets are loaded from
 * Resources by name and bound as instances, and the map generator comes from a prefab. The
 * managers are plain single instances, made on first use, and the windows and scene helpers are
 * new components on new GameObjects. IslandsStart, bound with its interfaces, then loads the map
 * places and generates the islands when the container starts.
 */
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using Markers.Models;
using Survival.Drawers;
using Survival.GlobalMap;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.Models;
using UI.Hud;
using UnityEngine;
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
            // Each name must match an asset of that type under a Resources folder, because Asset
            // binds the result of Resources.Load as it is.
            Asset<IslandPrefabs>("Islands");
            Asset<IslandsEnvironmentObjects>("IslandsObjectSettings");
            Asset<IslandRequired>("IslandRequired");
            Asset<TrashPrefabs>("IslandTrash");
            // The generator is the MapIslandGenerator component on a new instance of the Resources
            // prefab "Map"; IslandsStart shows it at start and hides it on its first tick.
            Container.Bind<MapIslandGenerator>().FromComponentInNewPrefab(Resources.Load<MapIslandGenerator>("Map")).AsSingle();

            // Without NonLazy, these managers are created only when something injects them, as
            // IslandsStart does with AvailablePlacesManager and IslandsGenerator.
            Container.Bind<AvailablePlacesManager>().AsSingle();
            Container.Bind<GlobalMapManager>().AsSingle();
            Container.Bind<JourneyManager>().AsSingle();
            Container.Bind<PlayerPositionManager>().AsSingle();
            Container.Bind<IslandsGenerator>().AsSingle();
            Container.Bind<IslandsFabric>().AsSingle();
            Container.Bind<IslandCheckConditions>().AsSingle();
            Container.Bind<SpawingObjectsManagerForIsland>().AsSingle();
            Container.Bind<EnemyFabric>().AsSingle();
            Container.Bind<MapWindowManager>().AsSingle();

            // Windows that others inject as well as open: the window stack opens these instances.
            Container.Bind<UIMapWindowInterface>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<MapWindowInterfaceManager>().AsSingle();
            Container.Bind<SwimToIslandWindow>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<SwimToIslandWindowManager>().AsSingle();

            Container.Bind<Boat>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<SwimIslandWindow>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<Shading>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<ArmsDrawer>().FromNewComponentOnNewGameObject().AsSingle();
            // NonLazy makes this helper's GameObject exist from scene start, not only once
            // something asks for it.
            Container.Bind<ExitFromScene>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HudMarkerManager>().AsSingle();
            // Binding interfaces and self lets Zenject call IslandsStart's Initialize at startup
            // and its Tick every frame; Tick does work only once, to hide the map.
            Container.BindInterfacesAndSelfTo<IslandsStart>().AsSingle();
        }

        /// <summary>
        /// T is limited to ScriptableObject, so only data assets, not prefabs, go through this
        /// helper.
        /// </summary>
        private void Asset<T>(string name) where T : ScriptableObject
        {
            Container.BindInstance(Resources.Load<T>(name));
        }
    }
}
