// Stand-in for Zenject's signals (Zenject is not served on NuGet): Signal<..., TDerived> with Listen, Unlisten and
// Fire. Fire calls a snapshot of the listeners; adding a listener twice or removing an absent one throws
// ZenjectException, as Zenject's asserts do.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class SignalBase
    {
        internal static ZenjectException Repeated(Type signal)
        {
            return new ZenjectException("Tried to add a method to signal '" + signal.Name + "' but it has already been added");
        }

        internal static ZenjectException Missing(Type signal)
        {
            return new ZenjectException("Called Unlisten on signal '" + signal.Name + "' but could not find the method");
        }
    }

    public class Signal<TDerived> : SignalBase
        where TDerived : Signal<TDerived>
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void Listen(Action listener)
        {
            if (_listeners.Contains(listener)) throw Repeated(GetType());
            _listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            if (!_listeners.Remove(listener)) throw Missing(GetType());
        }

        public void Fire()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class Signal<T1, TDerived> : SignalBase
        where TDerived : Signal<T1, TDerived>
    {
        private readonly List<Action<T1>> _listeners = new List<Action<T1>>();

        public void Listen(Action<T1> listener)
        {
            if (_listeners.Contains(listener)) throw Repeated(GetType());
            _listeners.Add(listener);
        }

        public void Unlisten(Action<T1> listener)
        {
            if (!_listeners.Remove(listener)) throw Missing(GetType());
        }

        public void Fire(T1 p1)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1);
            }
        }
    }

    public class Signal<T1, T2, TDerived> : SignalBase
        where TDerived : Signal<T1, T2, TDerived>
    {
        private readonly List<Action<T1, T2>> _listeners = new List<Action<T1, T2>>();

        public void Listen(Action<T1, T2> listener)
        {
            if (_listeners.Contains(listener)) throw Repeated(GetType());
            _listeners.Add(listener);
        }

        public void Unlisten(Action<T1, T2> listener)
        {
            if (!_listeners.Remove(listener)) throw Missing(GetType());
        }

        public void Fire(T1 p1, T2 p2)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1, p2);
            }
        }
    }

    public class Signal<T1, T2, T3, TDerived> : SignalBase
        where TDerived : Signal<T1, T2, T3, TDerived>
    {
        private readonly List<Action<T1, T2, T3>> _listeners = new List<Action<T1, T2, T3>>();

        public void Listen(Action<T1, T2, T3> listener)
        {
            if (_listeners.Contains(listener)) throw Repeated(GetType());
            _listeners.Add(listener);
        }

        public void Unlisten(Action<T1, T2, T3> listener)
        {
            if (!_listeners.Remove(listener)) throw Missing(GetType());
        }

        public void Fire(T1 p1, T2 p2, T3 p3)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1, p2, p3);
            }
        }
    }

    public class Signal<T1, T2, T3, T4, TDerived> : SignalBase
        where TDerived : Signal<T1, T2, T3, T4, TDerived>
    {
        private readonly List<Action<T1, T2, T3, T4>> _listeners = new List<Action<T1, T2, T3, T4>>();

        public void Listen(Action<T1, T2, T3, T4> listener)
        {
            if (_listeners.Contains(listener)) throw Repeated(GetType());
            _listeners.Add(listener);
        }

        public void Unlisten(Action<T1, T2, T3, T4> listener)
        {
            if (!_listeners.Remove(listener)) throw Missing(GetType());
        }

        public void Fire(T1 p1, T2 p2, T3 p3, T4 p4)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1, p2, p3, p4);
            }
        }
    }
}
