namespace Observer.Interfaces
{
    /// <summary>
    /// Reads a shared value that another part of the game sets.
    /// </summary>
    public interface IObserver<T>
    {
        T Value { get; }
    }
}
