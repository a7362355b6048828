using System.Collections.Generic;
using System.Linq;
using DropContainers.Models;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// Drop tables of the chests and boxes, by container uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/DropContainers", fileName = "DropContainers")]
    public class DropContainers : ScriptableObject
    {
        [SerializeField] private List<Entry> _list = new List<Entry>();

        /// <summary>
        /// Null for an unknown uid.
        /// </summary>
        public DropContainerModel Get(string uid)
        {
            return _list.FirstOrDefault(e => e.Uid == uid)?.Model;
        }

        public DropContainerModel Get(DropContainerComponent container)
        {
            return Get(container.Uid);
        }

        [System.Serializable]
        private class Entry
        {
            public string Uid;
            public DropContainerModel Model;
        }
    }
}
