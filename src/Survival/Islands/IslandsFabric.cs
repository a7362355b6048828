/*
 * Builds IslandManager instances. Each build creates a manager, injects it through the DI
 * container, fills an IslandModel with a position, chest containers, enemies and trash, and calls
 * CreateIsland under a shared "Islands" root. There are three entry points: random content from an
 * index, the tutorial island with fixed chests, and a rebuild from an existing model that keeps
 * its content. Content counts are capped by the island type's available places, and choices use
 * UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using Survival.Components;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Helpers;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using Index = Survival.Islands.Data.Index;

namespace Survival.Islands
{
    public class IslandsFabric
    {
        /// <summary>
        /// Every island except the tutorial is placed at this distance from the world origin; the
        /// tutorial island sits at (0,0,400).
        /// </summary>
        private const float RADIUS_EARTH = 400;

        private float _lastAngle;
        private Transform _parent;

        private readonly IslandPrefabs _islandPrefabs;
        private readonly DiContainer _di;
        private readonly IslandsEnvironmentObjects _environmentObjects;
        private readonly DropPrefabs _dropPrefabs;
        private readonly Drops _drops;
        private readonly EnemiesOnIslands _enemiesOnIslands;
        /// <summary>
        /// Not readonly because GetPosition fills it from the scene when the injected one is
        /// missing.
        /// </summary>
        private MapIslandGenerator _mapIslandGenerator;
        private readonly IslandsSystem _islandsSystem;

        public IslandsFabric(IslandPrefabs islandPrefabs,
            DiContainer di,
            IslandsEnvironmentObjects environmentObjects,
            DropPrefabs dropPrefabs,
            Drops drops, EnemiesOnIslands enemiseOnIslands, MapIslandGenerator mapIslandGenerator, IslandsSystem islandsSystem)
        {
            _islandPrefabs = islandPrefabs;
            _di = di;
            _environmentObjects = environmentObjects;
            _dropPrefabs = dropPrefabs;
            _drops = drops;
            _enemiesOnIslands = enemiseOnIslands;
            _mapIslandGenerator = mapIslandGenerator;
            _islandsSystem = islandsSystem;
        }

        /// <summary>
        /// Uses Unity's null check, so the root is created again if it has been destroyed.
        /// </summary>
        private Transform GetParent()
        {
            if (_parent == null)
            {
                _parent = new GameObject("Islands").transform;
            }
            return _parent;
        }

        /// <summary>
        /// The model gets containers, then enemies, then trash, and only then goes to CreateIsland,
        /// which spawns trash and markers from it.
        /// </summary>
        public IslandManager CreateIsland(Index index, Action save)
        {
            IslandManager manager = new IslandManager(save);
            _di.Inject(manager);
            IslandTypes islandType = _islandsSystem.GetModelIsland(index).Type;
            IslandModel model = new IslandModel(islandType,
                index,
                GetPosition(index));
            //1. делаем контейнеры
            model.Containers = CreateRandomContainers(index, islandType);
            //2. делаем врагов
            model.Enemies = CreateEnemies(index, islandType);

            model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
                _environmentObjects.GetMaxTrashPlacesForIsland(islandType));

            manager.CreateIsland(model, GetParent());
            return manager;
        }

        /// <summary>
        /// Zero enemy places gives an empty list. When there are more enemies than places, only the
        /// first maxPlaces are kept in order; for example, 5 enemies with 3 places keep items 0 to
        /// 2.
        /// </summary>
        private List<EnemyIndex> CreateEnemies(Index index, IslandTypes type)
        
        {
            List<EnemyIndex> values = _enemiesOnIslands.GetEnemies(index);
            int maxPlaces = _environmentObjects.GetMaxEnemiesPlacesForIsland(type);
            int enemyCount = values.Count;
            if (maxPlaces == 0)
                return new List<EnemyIndex>();
            if (enemyCount > maxPlaces)
            {
                Debug.LogErrorFormat("Врагов больше чем мест для них !!! Для острова '{0}', и индекса = {1}\n Врагов - {2}, мест - {3}\nИспользуем только первые {3}",
                    type.ToString(),
                    index.GetUid(), enemyCount, maxPlaces);
                enemyCount = maxPlaces;
                var list = new List<EnemyIndex>();
                for (int i = 0; i < enemyCount; i++)
                {
                    list.Add(values[i]);
                }

                values = list;
            }
            Debug.LogFormat("[IslandFabric] Create {0} enemies\n for island {1}", values.Count,index.GetUid());
            return values;
        }
        /// <summary>
        /// Regenerates random chests for an existing model from its index and island type.
        /// </summary>
        public List<DropContainersForIsland> CreateRandomContainers(IslandModel model)
        {
            return CreateRandomContainers(model.Index, model.IslandType);
        }

        /// <summary>
        /// Picks count prefabs at random, with repeats allowed, and sets each picked component's
        /// Type. Null prefabs or components missing from a prefab are logged and skipped, so the
        /// list can be shorter than count. A null array gives an empty list.
        /// </summary>
        private static List<DropContainersForIsland> CreateContainers(DropContainers.Type type,
            GameObject[] prefabs,
            int count)
        {
            List<DropContainersForIsland> containers = new List<DropContainersForIsland>();
            if (prefabs == null)
                Debug.LogError("[IslandsFabric] Can't CreateContainers(..) prefabs == null");
            else if(count>0)
            {
                for (int i = 0; i < count; i++)
                {
                    int index = UnityEngine.Random.Range(0, prefabs.Length);
                    GameObject prefab = prefabs[index];
                    DropContainerComponent container = prefab == null ? null : prefab.GetComponent<DropContainerComponent>();
                    if (container == null)
                        Debug.LogErrorFormat("[IslandsFabric] Can't CreateContainers(..) cause " +
                                             "can't find in prefab {0} (prefabs[{1}]) " +
                                             "script DropContainerComponent", prefab, index);
                    else
                    {
                        container.Type = type;
                        DropContainersForIsland item = new DropContainersForIsland
                        {
                            Container = container,
                        };
                        containers.Add(item);
                    }
                }

                if (containers.Count == 0)
                    Debug.LogErrorFormat("{0} containers({1}).Count == 0", 
                        "[IslandsFabric] Can't CreateContainers(..) ",type);
            }


            return containers;
        }

        private int CheckMax(int max, int count, int archipelago, IslandTypes island)
        {
            return CheckMax(max,new Range(count,count),archipelago,island);
        }
        /// <summary>
        /// The value from range.Random() is capped at max; for example, a roll of 4 with max 2
        /// gives 2.
        /// </summary>
        private int CheckMax(int max, Range range, int archipelago,IslandTypes island)
        {
            int count = range.Random();
            if (max < count)
                count = max;

            return count;
        }

        /// <summary>
        /// One place budget is shared in the order Main, Open, Close2, Close, and each kind gets at
        /// most what remains. For example, with 5 places and rolls of 1, 3, 2, 2, the counts are 1,
        /// 3, 1, 0. The budget drops by the requested count even when CreateContainers returns
        /// fewer. Any exception is logged, and the containers built so far are returned.
        /// </summary>
        public List<DropContainersForIsland> CreateRandomContainers(Index index, IslandTypes island)
        {
            int archipelago = index.Archipelago;
            List<DropContainersForIsland> list = new List<DropContainersForIsland>();
            try
            {
                DropsModel model = _drops.Get(archipelago);

                int maxPlaces = _islandPrefabs.GetEnvironmentModel(island).GetMaxDropPlaces();

                //1. Main
                int count = CheckMax(maxPlaces, model.MainChest, archipelago,island);
                list.AddRange(CreateContainers(DropContainers.Type.Main,
                    _dropPrefabs.GetMainChests(),
                    count));
                maxPlaces -= count;

                //2. Open
                count = CheckMax(maxPlaces, model.Chest, archipelago,island);
                list.AddRange(CreateContainers(DropContainers.Type.Open,
                    _dropPrefabs.GetOpenChests(),
                    count));
                maxPlaces -= count;

                //3. Close2
                count = CheckMax(maxPlaces, model.Closed2Chest, archipelago,island);
                list.AddRange(CreateContainers(DropContainers.Type.Close2,
                    _dropPrefabs.GetClosed2Chests(),
                    count));
                maxPlaces -= count;

                //4. Close
                count = CheckMax(maxPlaces, model.ClosedChest, archipelago,island);
                list.AddRange(CreateContainers(DropContainers.Type.Close,
                    _dropPrefabs.GetClosedChests(),
                    count));

            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }


            return list;
        }

        /// <summary>
        /// The island's direction from its anchor on the 2D map generator becomes a point 400 units
        /// from the origin, with map y becoming world z. For example, island (3,4) with anchor
        /// (0,0) normalizes to (0.6,0,0.8), giving (240,0,320). An island at its anchor gives a
        /// zero direction and the origin.
        /// </summary>
        private Vector3 GetPosition(Index island)
        {
            if (island == Index.GetTutorial())
                return Vector3.forward * RADIUS_EARTH;

            int anchorIndex = _islandsSystem.GetAnchor(island);
            

            if (!_mapIslandGenerator)
                _mapIslandGenerator = Object.FindObjectOfType<MapIslandGenerator>();

            Vector3 anchor = _mapIslandGenerator.GetAnchor(anchorIndex);
            Vector3 islandPosition = _mapIslandGenerator.GetIsland(island);
            Vector3 position = islandPosition - anchor;
            position.z = position.y; //Потому что координаты в игре плоские !!!
            position.y = 0;
            position = position.normalized * RADIUS_EARTH; //расстояние до центра земли
            return position;
        }
        /// <summary>
        /// Keeps the model's containers, enemies and trash. CreateIsland still reassigns its id and
        /// spawns its trash.
        /// </summary>
        public IslandManager CreateFromModel(IslandModel model, Action save)
        {
            IslandManager manager = new IslandManager(save);
            _di.Inject(manager);
            manager.CreateIsland(model,GetParent());
            return manager;
        }

        /// <summary>
        /// Tutorial enemies bypass the place limit that CreateEnemies applies.
        /// </summary>
        public IslandManager CreateTutorialIsland(Action save)
        {
            IslandManager manager = new IslandManager(save);
            _di.Inject(manager);
            Index island = Index.GetTutorial();
            IslandTypes islandType = _islandsSystem.GetModelIsland(island).Type;
            IslandModel model = new IslandModel(islandType, 
                Index.GetTutorial(),
                GetPosition(island));
            model.Containers = CreateTutorialContainers(islandType);
            
            model.Enemies = _enemiesOnIslands.GetEnemies(Index.GetTutorial());
            model.Trash = CreateTrash(_environmentObjects.GetAvailableTrash(),
                _environmentObjects.GetMaxTrashPlacesForIsland(islandType));

            manager.CreateIsland(model, GetParent());
            return manager;
        }

        /// <summary>
        /// Each uid is repeated Probability times, so uids with weights A=3 and B=1 form [A,A,A,B]
        /// and A is drawn 3 times in 4. Places are random in [0,maxTrash) and must be distinct.
        /// There are at most maxTrash*3 attempts, so fewer items can result; maxTrash 0 gives an
        /// empty list.
        /// </summary>
        private List<TrashForIsland> CreateTrash(List<IslandsEnvironmentObjects.Trashes> trashes,
            int maxTrash)
        {
          
            List<string> weightedUids = new List<string>();
            foreach (var trash in trashes)
            {
                for (int i = 0; i < trash.Probability; i++)
                    weightedUids.Add(trash.Uid);
            }
            List<TrashForIsland> list = new List<TrashForIsland>();
            for (int i = 0, j=0; i < maxTrash && j < maxTrash*3; j++)
            {
                int index = UnityEngine.Random.Range(0, weightedUids.Count);

                int randomPlace = UnityEngine.Random.Range(0, maxTrash);
                if (list.FindIndex(x => x.Place == randomPlace) == -1)
                {
                    var trashForIsland = new TrashForIsland(weightedUids[index], randomPlace);
                    list.Add(trashForIsland);
                    i++;
                }
            }

            return list;
        }


        /// <summary>
        /// Always three open-chest prefabs, at slots 0, 1 and 3. Unlike CreateContainers, no Type
        /// is set on them.
        /// </summary>
        public List<DropContainersForIsland> CreateTutorialContainers(IslandTypes type)
        {
            var prefabs = _dropPrefabs.GetOpenChests();
            List<DropContainersForIsland> containers = new List<DropContainersForIsland>();
            int[] prefabSlots = new int[] {0,1,3};
            for (int i = 0; i < 3; i++)
            {
                DropContainersForIsland model = new DropContainersForIsland();
                model.Container = prefabs[prefabSlots[i]].GetComponent<DropContainerComponent>();
                containers.Add(model);
            }

            return containers;
        }
    }
}
