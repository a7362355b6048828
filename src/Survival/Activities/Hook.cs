/*
 * Drives the hook through four phases kept in _phase: None, Aim after a press, Flying once the
 * release throws it, and Landed when the drawer reports a landing. The constructor registers
 * OnLanded and OnMiss with the drawer, so the phase changes both from input calls (Act, Press,
 * Release) and from the drawer. Every return to None goes through Collect, which hands whatever
 * the hook holds to the pickables.
 */
using Containers.Controllers;
using Setting.Models;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Things.Enums;

namespace Survival.Activities
{
    /// <summary>
    /// Hook activity: with the hook held, a press aims and its release throws the hook; once it
    /// lands, holding pulls it back, and when it is back what it caught is taken.
    /// </summary>
    public class Hook : IActivityLerp
    {
        readonly StackContainer _container;
        readonly Arms _arms;
        readonly HookDrawer _hook;
        readonly PickablesManager _pickables;
        HookPhase _phase;

        public Hook(StackContainer container, Arms arms, HookDrawer hook, PickablesManager pickables)
        {
            _container = container;
            _arms = arms;
            _hook = hook;
            _pickables = pickables;
            _hook.Listen(OnLanded, OnMiss);
        }

        public string Icon => "function_icon_01";

        public int Priority => 600;

        public bool IsActual(ScreenState state)
        {
            var selected = _container.Selected();
            // The arms are drawn as a side effect each time the check passes, so the held hook is
            // shown whenever this is asked.
            var actual = state == ScreenState.Game && selected != null && selected.Thing != null && selected.Thing.Use == ThingUse.Hook;
            if (actual)
            {
                _arms.Draw(selected.Thing.Uid, selected.Thing.Use);
            }

            return actual;
        }

        /// <summary>
        /// A press aims a new throw or, once the hook has landed, pulls it.
        /// </summary>
        public void Act()
        {
            // While the hook is flying, presses are ignored until the drawer reports a landing or
            // a miss.
            if (_phase == HookPhase.Flying)
            {
                return;
            }

            _hook.PressStart();
            // A press while Landed keeps the phase and only restarts the pull.
            if (_phase == HookPhase.None)
            {
                _phase = HookPhase.Aim;
            }
        }

        public bool Check()
        {
            return _phase == HookPhase.Landed;
        }

        public bool IsUse()
        {
            return _phase != HookPhase.None;
        }

        public float Press()
        {
            if (_phase == HookPhase.Flying)
            {
                return 0;
            }

            var power = _hook.Press();
            // A landed hook whose press power has dropped to 0 or below is collected.
            if (_phase == HookPhase.Landed && power <= 0)
            {
                Collect();
            }

            return power;
        }

        public void Release()
        {
            if (_phase == HookPhase.Aim)
            {
                _hook.Drop();
                _phase = HookPhase.Flying;
                return;
            }

            _hook.StopPress();
        }

        public void NotActual()
        {
            if (_phase != HookPhase.None)
            {
                Collect();
            }
        }

        void OnLanded(double distance)
        {
            _phase = HookPhase.Landed;
            _hook.PressStart();
        }

        void OnMiss()
        {
            Collect();
        }

        void Collect()
        {
            // The caught uids are read before the drawer and phase are reset, and are handed on
            // only after the hook is idle again.
            var uids = _hook.Take();
            _hook.HookDefaulState();
            _phase = HookPhase.None;
            foreach (var uid in uids)
            {
                // The flag tells the pickables whether the taken thing is a PickableRandom.
                _pickables.TakeWithAnalytics(uid, _pickables.Get(uid) is PickableRandom);
            }
        }

        enum HookPhase
        {
            None,
            Aim,
            Flying,
            Landed
        }
    }
}
