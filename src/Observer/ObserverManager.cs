using System.Collections.Generic;
using Observer.Models;

namespace Observer
{
    /// <summary>
    /// Hands out one shared Observable per key, so whoever sets a value and whoever reads it hold the
    /// same object whichever comes first.
    /// </summary>
    public class ObserverManager
    {
        private readonly Dictionary<string, object> _observables = new Dictionary<string, object>();

        public Observable<T> GetObserver<T>(string key)
        {
            if (_observables.TryGetValue(key, out var observable))
            {
                return (Observable<T>) observable;
            }

            var created = new Observable<T>(key, true);
            _observables.Add(key, created);
            return created;
        }

        /// <summary>
        /// Puts the owner's observable under its key, or, when the key is already handed out, swaps
        /// the owner's field for the shared one.
        /// </summary>
        public void RegisterObservable<T>(ref Observable<T> observable)
        {
            if (_observables.TryGetValue(observable.Key, out var existing))
            {
                observable = (Observable<T>) existing;
                return;
            }

            _observables.Add(observable.Key, observable);
        }
    }
}
