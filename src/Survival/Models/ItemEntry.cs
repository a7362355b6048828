using Survival.Signals;

namespace Survival.Models
{
    /// <summary>
    /// A fixed amount of one item.
    /// </summary>
    [System.Serializable]
    public class ItemEntry : IItemEntry
    {
        public string Uid;
        public int Count;
        public bool Special;

        string IItemEntry.Uid => Uid;
        int IItemEntry.Count => Count;
        bool IItemEntry.Special => Special;
    }
}
