/*
 * Holds four serialized chest prefab arrays, one per kind (main, open, closed, second closed),
 * each read through its own getter; the code never fills them.
 */
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Chest prefabs of each kind that islands are filled with.
    /// </summary>
    [CreateAssetMenu(menuName = "Enemy/DropPrefabs", fileName = "DropPrefabs")]
    public class DropPrefabs : ScriptableObject
    {
        [SerializeField] private GameObject[] _mainChests;
        [SerializeField] private GameObject[] _openChests;
        [SerializeField] private GameObject[] _closedChests;
        [SerializeField] private GameObject[] _closed2Chests;

        /// <summary>
        /// Each getter returns the serialized array itself, not a copy, so changing its elements
        /// changes the asset's data.
        /// </summary>
        public GameObject[] GetMainChests()
        {
            return _mainChests;
        }

        public GameObject[] GetOpenChests()
        {
            return _openChests;
        }

        public GameObject[] GetClosedChests()
        {
            return _closedChests;
        }

        public GameObject[] GetClosed2Chests()
        {
            return _closed2Chests;
        }
    }
}
