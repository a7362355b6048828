// Replacement for the maker's utilities (Acme.Utils): game timers that fire EndGameTimer(id) when they run out,
// and time formatting.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Acme.Utils
{
    /// A game timer ran out; the argument is the id StartWithoutSave returned.
    public class EndGameTimer : Signal<int, EndGameTimer>
    {
    }

    /// Counts timers down each frame (bind it as ITickable).
    public class GameTimer : ITickable
    {
        private readonly EndGameTimer _onEnd;
        private readonly Dictionary<int, float> _left = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _unscaled = new Dictionary<int, bool>();
        private int _lastId;

        public GameTimer(EndGameTimer onEnd)
        {
            _onEnd = onEnd;
        }

        /// Starts a timer that is not saved with the game; returns its id (never 0).
        public int StartWithoutSave(float seconds, bool unscaled)
        {
            var id = ++_lastId;
            _left[id] = seconds;
            _unscaled[id] = unscaled;
            return id;
        }

        public void Tick()
        {
            foreach (var id in _left.Keys.ToList())
            {
                _left[id] -= _unscaled[id] ? Time.unscaledDeltaTime : Time.deltaTime;
                if (_left[id] > 0f) continue;
                _left.Remove(id);
                _unscaled.Remove(id);
                _onEnd.Fire(id);
            }
        }
    }

    public static class TimeUtil
    {
        /// Seconds as hours, minutes and seconds: 3725 -> "01:02:05".
        public static string GetHDSFromSecons(long seconds)
        {
            var time = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
