/*
 * Editor-created settings asset listing per-type caps on enemy and trash places, and the pools of
 * enemies and trash entries available to islands. The cap lookups take the first entry for a type
 * and default to 1 when the type is absent, so a missing entry still allows one place. The pool
 * getters build a new list from the arrays on each call. Callers can reorder or remove list
 * entries without changing the asset's arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.Islands;
using UnityEngine;

namespace Survival.Islands.Data {
    [CreateAssetMenu(menuName = "Settings/Islands objects settings", fileName = "IslandsObjectSettings")]
    public class IslandsEnvironmentObjects : ScriptableObject {
        [SerializeField] private MaxPlaces[]        _maxEnemiesPlaces;
        [SerializeField] private MaxPlaces[]        _maxTrashPlaces;
        [Header("Островная живность и окружение")]
        [SerializeField] private Enemy[]            _enemy;
        [SerializeField] private Trashes[]          _trashes;

        public int GetMaxEnemiesPlacesForIsland(IslandTypes type) {
            MaxPlaces places = _maxEnemiesPlaces.FirstOrDefault(x => x.ForIsland == type);
            return places == null ? 1 : places.MaxPlace;
        }

        public int GetMaxTrashPlacesForIsland(IslandTypes type) {
            MaxPlaces places = _maxTrashPlaces.FirstOrDefault(x => x.ForIsland == type);
            return places == null ? 1 : places.MaxPlace;
        }

        public List<Enemy> GetAvailableEnemies() {
            return _enemy.ToList();
        }

        public List<Trashes> GetAvailableTrash() {
            return _trashes.ToList();
        }


        [Serializable]
        private class MaxPlaces {
            public IslandTypes ForIsland;
            public int MaxPlace;
        }

        [Serializable]
        public class Trashes {
            public string Uid;
            public int Probability;
        }
    }
}
