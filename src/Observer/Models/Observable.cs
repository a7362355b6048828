using Observer.Interfaces;

namespace Observer.Models
{
    /// <summary>
    /// A shared value under a key: its owner sets it, observers read it.
    /// </summary>
    public class Observable<T> : IObserver<T>
    {
        public readonly string Key;
        public readonly bool IsShared;

        public Observable(string key, bool isShared)
        {
            Key = key;
            IsShared = isShared;
        }

        public T Value { get; private set; }

        public void SetValue(T value)
        {
            Value = value;
        }
    }
}
