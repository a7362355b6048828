using System.Collections.Generic;
using System.Linq;
using Other;
using UnityEngine;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// Reach, damage and swing time of each tool that can hit, by thing uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/WeaponModels", fileName = "WeaponModels")]
    public class WeaponModels : ScriptableObject
    {
        [SerializeField] private List<Entry> _list = new List<Entry>();

        /// <summary>
        /// Null for a thing that is no weapon.
        /// </summary>
        public WeaponModel Get(string uid)
        {
            return _list.FirstOrDefault(w => w.Uid == uid)?.Model;
        }

        [System.Serializable]
        private class Entry
        {
            public string Uid;
            public WeaponModel Model;
        }
    }
}
