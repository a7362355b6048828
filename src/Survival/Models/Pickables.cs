/*
 * Looks up fixed pickables by uid: Get returns the first list entry with a matching uid, and that
 * entry's GetEntries gives back its stored items as they are, with no roll.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Signals;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// Pickables that always give the same items, by uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/Pickables", fileName = "Pickables")]
    public class Pickables : ScriptableObject
    {
        [SerializeField] private List<Pickable> _list = new List<Pickable>();

        /// <summary>
        /// Null for an unknown uid.
        /// </summary>
        public IPickable Get(string uid)
        {
            return _list.FirstOrDefault(p => p.Uid == uid);
        }

        [System.Serializable]
        private class Pickable : IPickable
        {
            public string Uid;
            public List<ItemEntry> Items = new List<ItemEntry>();

            string IPickable.Uid => Uid;

            public List<IItemEntry> GetEntries()
            {
                // A new list is built on each call, so adding to or removing from it leaves Items
                // unchanged.
                return Items.Cast<IItemEntry>().ToList();
            }
        }
    }
}
