using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// Pickables with rolled content (floating drops, the dublon chest), by uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/ItemGenerator", fileName = "ItemGenerator")]
    public class ItemGenerator : ScriptableObject
    {
        [SerializeField] private List<PickableRandom> _list = new List<PickableRandom>();

        /// <summary>
        /// Null for an unknown uid.
        /// </summary>
        public PickableRandom Get(string uid)
        {
            return _list.FirstOrDefault(p => p.Uid == uid);
        }

        public PickableRandom GetPickableRandom(string uid)
        {
            return Get(uid);
        }
    }
}
