namespace Survival.Signals
{
    /// <summary>
    /// One item a pickable gives: uid, amount, and whether it is a special item.
    /// </summary>
    public interface IItemEntry
    {
        string Uid { get; }
        int Count { get; }
        bool Special { get; }
    }
}
