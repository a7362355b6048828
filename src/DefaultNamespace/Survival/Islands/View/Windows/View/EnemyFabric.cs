using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    /// <summary>
    /// Spawns the creatures around the raft, one manager per kind, so they can all be removed when
    /// the player sails off.
    /// </summary>
    public class EnemyFabric
    {
        private readonly DiContainer _container;
        private readonly Dictionary<string, Manager> _managers = new Dictionary<string, Manager>();

        public EnemyFabric(DiContainer container)
        {
            _container = container;
        }

        public GameObject Create(string uid, GameObject prefab, Vector3 position)
        {
            if (!_managers.TryGetValue(uid, out var manager))
            {
                manager = new Manager();
                _managers[uid] = manager;
            }

            var enemy = _container.InstantiatePrefab(prefab);
            enemy.transform.position = position;
            manager.Add(enemy);
            return enemy;
        }

        public Dictionary<string, Manager> GetManagers()
        {
            return _managers;
        }

        /// <summary>
        /// The spawned creatures of one kind.
        /// </summary>
        public class Manager
        {
            private readonly List<GameObject> _enemies = new List<GameObject>();

            public void Add(GameObject enemy)
            {
                _enemies.Add(enemy);
            }

            public void Destroy()
            {
                foreach (var enemy in _enemies)
                {
                    Object.Destroy(enemy);
                }

                _enemies.Clear();
            }
        }
    }
}
