using System.Linq;
using UnityEngine;

namespace Survival.Drag
{
    /// <summary>
    /// The sizes a storage (e.g. "Backpack", "Chest") can grow to and the dublons each step costs.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/ExtendableBackpackSettings", fileName = "ExtendableBackpackSettings")]
    public class ExtendableBackpackSettings : ScriptableObject
    {
        [SerializeField] private Storage[] _storages;

        public int MaxSize(string uid)
        {
            return Get(uid).Steps.Last().Size;
        }

        /// <summary>
        /// The first step larger than the current size; at the maximum it stays there.
        /// </summary>
        public void Next(string uid, int current, out int size, out int cost)
        {
            var steps = Get(uid).Steps;
            var step = steps.FirstOrDefault(s => s.Size > current) ?? steps.Last();
            size = step.Size;
            cost = step.Cost;
        }

        private Storage Get(string uid)
        {
            return _storages.First(s => s.Uid == uid);
        }

        [System.Serializable]
        private class Storage
        {
            public string Uid;
            public Step[] Steps;
        }

        [System.Serializable]
        private class Step
        {
            public int Size;
            public int Cost;
        }
    }
}
