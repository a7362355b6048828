/*
 * Serializable state of one island: its address, type and world position, the enemies, drop
 * containers and trash placed on it, plus a timer id and a moving flag.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.Data {
    [System.Serializable]
    public class IslandModel {
        public Index          Index;
        public string         id;
        public IslandTypes    IslandType;
        public Vector3        Position;
        public List<EnemyIndex>      Enemies;
        public List<DropContainersForIsland> Containers;
        public List<TrashForIsland> Trash;
        public int            TimerId;
        public bool           InMoving;

        /// <summary>
        /// Starts all three lists empty so callers can add to them at once; id, TimerId and
        /// InMoving keep their default values.
        /// </summary>
        public IslandModel(IslandTypes islandType, Index index, Vector3 position) {
            Index      = index;
            IslandType = islandType;
            Position   = position;
            Enemies    = new List<EnemyIndex>();
            Containers = new List<DropContainersForIsland>();
            Trash      = new List<TrashForIsland>();
        }

        /// <summary>
        /// Returns the enum name of the island type.
        /// </summary>
        public string GetDescription() {
            return IslandType.ToString();
        }
    }
}
