using System.Linq;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Chest counts per archipelago.
    /// </summary>
    [CreateAssetMenu(menuName = "Enemy/Drops", fileName = "Drops")]
    public class Drops : ScriptableObject
    {
        [SerializeField] private DropsModel[] _drops;

        /// <summary>
        /// Throws when the archipelago has no entry.
        /// </summary>
        public DropsModel Get(int archipelago)
        {
            return _drops.First(d => d.Archipelago == archipelago);
        }
    }
}
