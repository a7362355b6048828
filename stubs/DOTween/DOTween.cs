// Stand-in for DOTween (DG.Tweening): a value tween sets its end value at once and is complete, so its
// OnComplete runs as soon as it is attached; DOVirtual.DelayedCall waits its delay in game time (frames of
// Engine.Step, on a "[DOTween]" runner object, as DOTween does) and then calls back, unless killed first.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only Unset and Linear are defined here, unlike DOTween's Ease, which also has Sine, Quad,
    /// Elastic and other curves.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear
    }

    public class Tween
    {
        internal object Target;
        internal TweenCallback Completed;
        internal bool IsComplete;
        internal bool IsKilled;

        public void Kill(bool complete = false)
        {
            if (IsKilled) return;
            if (complete && !IsComplete) Complete();
            IsKilled = true;
        }

        internal void Complete()
        {
            IsComplete = true;
            var callback = Completed;
            Completed = null;
            callback?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal static Tweener Done(object target)
        {
            return new Tweener { Target = target, IsComplete = true };
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub ignores the ease; DOTween stores it and uses it to shape the tween's progress.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.Target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t.IsKilled) return t;
            t.Completed = action;
            if (t.IsComplete) t.Complete();
            return t;
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// The getter is never read and the duration is ignored, whereas DOTween reads the start
        /// value through the getter and calls the setter on each update until the duration has
        /// passed.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            setter(endValue);
            return Tweener.Done(null);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var tween = new Tween { Completed = callback };
            TweenRunner.Get().Add(tween, delay, ignoreTimeScale);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The transform jumps at once, and the duration and snapping are ignored; DOTween moves it
        /// over the duration and rounds to whole units when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            target.position = endValue;
            return Tweener.Done(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            target.localPosition = endValue;
            return Tweener.Done(target);
        }

        /// A shake ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Tweener.Done(target);
        }

        /// Kills the running tweens of the target (value tweens are already complete); returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            var runner = TweenRunner.Find();
            return runner == null ? 0 : runner.Kill(target, complete);
        }
    }

    /// Stand-in only: runs the delayed calls on the engine's frames.
    internal class TweenRunner : MonoBehaviour
    {
        private class Pending
        {
            public Tween Tween;
            public float Left;
            public bool Unscaled;
        }

        private static TweenRunner _runner;
        private readonly List<Pending> _pending = new List<Pending>();

        internal static TweenRunner Find()
        {
            return _runner == null ? null : _runner;
        }

        internal static TweenRunner Get()
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }

            return _runner;
        }

        internal void Add(Tween tween, float delay, bool unscaled)
        {
            _pending.Add(new Pending { Tween = tween, Left = delay, Unscaled = unscaled });
        }

        internal int Kill(object target, bool complete)
        {
            var killed = _pending.Where(p => !p.Tween.IsKilled && ReferenceEquals(p.Tween.Target, target)).ToList();
            foreach (var p in killed)
            {
                p.Tween.Kill(complete);
            }

            return killed.Count;
        }

        private void Update()
        {
            foreach (var p in _pending.ToArray())
            {
                if (p.Tween.IsKilled)
                {
                    _pending.Remove(p);
                    continue;
                }

                p.Left -= p.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (p.Left > 0f) continue;
                _pending.Remove(p);
                p.Tween.Complete();
            }
        }
    }
}
