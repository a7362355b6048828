/*
 * Editor-created asset that maps each IslandTypes value to its island prefab, picture name and map
 * icon, and turns trophy uid lists into Item objects. Lookups by type use SingleOrDefault. A type
 * missing from _prefabs therefore yields null or the fallback picture, while a type listed twice
 * makes the lookup throw. GetEnvironmentModel builds on GetPrefab and logs an error instead of
 * throwing when either the prefab or its EnvironmentModel is missing.
 */
using System;
using System.Linq;
using Things.Models;
using Survival.Islands.Data;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands {
    [CreateAssetMenu(menuName = "Enemy/Islands", fileName = "Islands")]
    public class IslandPrefabs : ScriptableObject {
        [SerializeField] private Items _items;
        [SerializeField] private IslandPrefab[] _prefabs;

        public EnvironmentModel GetEnvironmentModel(IslandTypes type)
        {
            IslandGameObject prefab = GetPrefab(type);
            if (prefab == null)
            {
                Debug.LogError("[IslandPrefabs] can't find prefab for type = " + type);
                return null;
            }
            // Searches the prefab root as well as its children.
            EnvironmentModel model = prefab.GetComponentInChildren<EnvironmentModel>();
            if (model == null)
            {
                Debug.LogError("[IslandPrefabs] can't find EnvironmentModel in prefab = " + prefab.name);
                return null;
            }
            return model;
        }

        public IslandGameObject GetPrefab(IslandTypes type) {
            IslandPrefab prefab = _prefabs.SingleOrDefault(x=>x.Type==type);
            return prefab?.Prefab;
        }

        /// <summary>
        /// Always returns exactly four items, so trophies must hold at least four entries; null or
        /// empty uids are replaced with "Nothing" before the lookup in _items.
        /// </summary>
        public Item[] GetItems(string[] trophies) {
            Item[] items = new Item[4];
            for (int i = 0; i < items.Length; i++) {
                string uid = trophies[i];
                if (string.IsNullOrEmpty(uid))
                    uid = "Nothing";
                items[i] = _items.Get(uid);
            }

            return items;
        }
        
        public Sprite GetMapIcon(IslandTypes type) {
            IslandPrefab prefab = _prefabs.SingleOrDefault(x=>x.Type==type);
            return prefab?.MapIcon;
        }       
        
        public string GetPicture(IslandTypes type) {
            IslandPrefab prefab = _prefabs.SingleOrDefault(x=>x.Type==type);
            // Falls back to a fixed picture name when the type has no entry or its Picture field
            // is blank.
            if (prefab == null || string.IsNullOrEmpty(prefab.Picture)) return "otmel";
            return prefab.Picture;
        }

        [Serializable]
        public class IslandPrefab {
            public IslandTypes Type;
            public IslandGameObject Prefab;
            public string Picture;
            public Sprite MapIcon;
        }
    }
}
