/*
 * Keeps each spawned island object in one of three dictionaries keyed by island id, each entry a
 * list of instances. Get creates a list on first use, and Destroy removes a list together with its
 * objects. Drop containers and grass spawn once per island id until DestroyResourcesOnIsland
 * clears them, while CreateTrash appends on every call. Only one animals root exists at a time,
 * because each CreateAnimals call replaces the previous one.
 */
using System.Collections.Generic;
using DefaultNamespace;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Markers.Models
{
    /// <summary>
    /// Spawns what lies on an island (trash, drop containers, grass) at its EnvironmentModel's
    /// places, keyed by the island's id so it can be removed with the island (a later landing finds
    /// what was spawned on the first); and the animals around an island being approached.
    /// </summary>
    public class SpawingObjectsManagerForIsland
    {
        private readonly DiContainer _container;
        private readonly TrashPrefabs _trashPrefabs;
        private readonly Dictionary<string, List<GameObject>> _trash = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<string, List<GameObject>> _resources = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<string, List<GameObject>> _grass = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// The current animals root; CreateAnimals destroys it before making a new one.
        /// </summary>
        private GameObject _animals;

        public SpawingObjectsManagerForIsland(DiContainer container, TrashPrefabs trashPrefabs)
        {
            _container = container;
            _trashPrefabs = trashPrefabs;
        }

        public void CreateTrash(IslandModel model, EnvironmentModel environment)
        {
            // There is no already-spawned check here. Each trash entry goes to the trash place
            // named by its Place.
            var spawned = Get(_trash, model.id);
            foreach (var trash in model.Trash)
            {
                spawned.Add(Spawn(_trashPrefabs.Get(trash.Uid), environment.GetTrashPlace(trash.Place)));
            }
        }

        /// <summary>
        /// Each drop container of the island takes the drop place of its number, and can take itself
        /// off the island's list.
        /// </summary>
        public void Create(EnvironmentModel environment, IslandModel model)
        {
            // A repeat call for the same island id does nothing until DestroyResourcesOnIsland
            // removes the entry.
            if (_resources.ContainsKey(model.id))
            {
                return;
            }

            var spawned = Get(_resources, model.id);
            // The loop stops at whichever runs out first. For example, 5 containers and 3 drop
            // places spawn only containers 0 to 2.
            for (var i = 0; i < model.Containers.Count && i < environment.GetMaxDropPlaces(); i++)
            {
                var container = model.Containers[i];
                var chest = Spawn(container.Container.gameObject, environment.GetDropPlace(i));
                // The closure captures this container and the model. When the chest's component
                // calls it, that entry leaves model.Containers, so a later Create after a destroy
                // does not respawn it.
                chest.GetComponent<DropContainerComponent>().RemoveFromIsland = () => model.Containers.Remove(container);
                spawned.Add(chest);
            }
        }

        public void CreateResources(IslandModel model, EnvironmentModel environment)
        {
            if (_grass.ContainsKey(model.id))
            {
                return;
            }

            var spawned = Get(_grass, model.id);
            foreach (var place in environment.GetResourcePlaces())
            {
                // One random grass prefab for each resource place.
                spawned.Add(Spawn(_trashPrefabs.GetRandomGrass(), place));
            }
        }

        public void CreateAnimals(Vector3 position)
        {
            if (_animals != null)
            {
                // Unity defers Destroy to the end of the frame, so the old root can briefly exist
                // next to the new one.
                Object.Destroy(_animals);
            }

            _animals = new GameObject("Animals");
            _animals.transform.position = position;
        }

        public void DestroyTrash(string id)
        {
            Destroy(_trash, id);
        }

        public void DestroyResourcesOnIsland(string id)
        {
            Destroy(_resources, id);
            Destroy(_grass, id);
        }

        private GameObject Spawn(GameObject prefab, Transform place)
        {
            // Instantiated through the DI container so the prefab gets its injections, parented
            // under the place. The position is then set to the place's world position.
            var spawned = _container.InstantiatePrefab(prefab, place);
            spawned.transform.position = place.position;
            return spawned;
        }

        private static List<GameObject> Get(Dictionary<string, List<GameObject>> all, string id)
        {
            // An empty list is created and stored on first request, so callers can add to it
            // directly.
            if (!all.TryGetValue(id, out var list))
            {
                list = new List<GameObject>();
                all[id] = list;
            }

            return list;
        }

        private static void Destroy(Dictionary<string, List<GameObject>> all, string id)
        {
            if (!all.TryGetValue(id, out var list))
            {
                return;
            }

            foreach (var spawned in list)
            {
                Object.Destroy(spawned);
            }

            // Removing the key lets the guards in Create and CreateResources spawn again for this
            // id.
            all.Remove(id);
        }
    }
}
