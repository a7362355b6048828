/*
 * Editor-created asset holding the prefab for each island trash uid, plus a pool of grass prefabs
 * to pick from at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Islands {
    [CreateAssetMenu(menuName = "Settings/IslandTrash",fileName = "IslandTrash")]
    public class TrashPrefabs : ScriptableObject {
        [SerializeField] private List<UITrash>    Prefabs;
        [SerializeField] private List<GameObject> Grass;
        /// <summary>
        /// Single throws when no entry or more than one entry matches the uid, or when an entry's
        /// Uid is null. The exception is logged and the first prefab is returned instead, and that
        /// fallback itself throws if Prefabs is empty.
        /// </summary>
        public GameObject Get(string uid) {
            try {
                return Prefabs.Single(x => x.Uid.Equals(uid)).Prefab;
            }
            catch (Exception e) {
                D.Plain("Добавьте префаб элемента острова "+uid + " в файл Settings/IslandTrasj");
                Debug.LogError(e.Message);
                return Prefabs[0].Prefab;
            }
        }

        public GameObject GetRandomGrass() {
            // Random.Range with int bounds excludes the upper bound, so i runs from 0 to
            // Grass.Count - 1; an empty list makes the indexer throw.
            int i = Random.Range(0, Grass.Count);
            return Grass[i];
        }

        [Serializable]
        private class UITrash {
            public string     Uid;
            public GameObject Prefab;
        }
    }
}
