using System.Collections.Generic;
using System.Linq;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Which creatures live on which island, by island uid (e.g. "1.3").
    /// </summary>
    [CreateAssetMenu(menuName = "Enemy/EnemiesOnIslands", fileName = "EnemiesOnIslands")]
    public class EnemiesOnIslands : ScriptableObject
    {
        [SerializeField] private List<IslandEnemies> _islands = new List<IslandEnemies>();

        /// <summary>
        /// A new list each call; empty for an island with no entry.
        /// </summary>
        public List<EnemyIndex> GetEnemies(Index island)
        {
            var entry = _islands.FirstOrDefault(i => i.Island == island.GetUid());
            return entry == null ? new List<EnemyIndex>() : new List<EnemyIndex>(entry.Enemies);
        }

        [System.Serializable]
        private class IslandEnemies
        {
            public string Island;
            public List<EnemyIndex> Enemies = new List<EnemyIndex>();
        }
    }
}
