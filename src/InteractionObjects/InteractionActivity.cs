/*
 * Offers the action button an interaction while a switched-on object is not done. The constructor
 * subscribes to InteractionEnable, which puts the object's target at the end of a list. IsActual
 * and Act both pick the last entry that is not done. Act hands that entry to InteractionManager,
 * sets the screen state to the backpack and opens the backpack window on the target's panel.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;

namespace InteractionObjects
{
    /// <summary>
    /// The interaction objects the player meets, as the action button reaches them: InteractionEnable
    /// turns an object on, and the action opens the backpack window on the panel of the latest object
    /// turned on that is not done yet.
    /// </summary>
    public class InteractionActivity : IActivity
    {
        private readonly InteractionObjectsDatabase _db;
        private readonly InteractionManager _interactionManager;
        private readonly ScreenStateChange _screenState;
        private readonly Transitions _transitions;

        /// <summary>
        /// Ordered by latest enable. Enabling an object again moves it to the end instead of adding
        /// a second entry, and done targets stay in the list but Current skips them.
        /// </summary>
        private readonly List<InteractionManager.Target> _enabled = new List<InteractionManager.Target>();

        public InteractionActivity(InteractionObjectsDatabase db, InteractionManager interactionManager,
            ScreenStateChange screenState, InteractionObjectsInstaller.InteractionEnable interactionEnable,
            Transitions transitions)
        {
            _db = db;
            _interactionManager = interactionManager;
            _screenState = screenState;
            _transitions = transitions;

            interactionEnable.Listen(OnInteractionEnable);
        }

        public string Icon => "function_icon_03";
        public int Priority => 100;

        public bool IsActual(ScreenState state)
        {
            // True only on the plain screen (ScreenState.None) when Current finds a target; Act
            // uses Current's result with no null test, so it relies on this check.
            return state == ScreenState.None && Current() != null;
        }

        public void Act()
        {
            var target = Current();
            // Current is read once, so the interaction and the window use the same target.
            _interactionManager.Interact(target);
            _screenState.Fire(ScreenState.Backpack);
            _transitions.Backpack.Fire(target.Panel);
        }

        public bool Check()
        {
            return false;
        }

        private void OnInteractionEnable(string uid)
        {
            var target = _db.Get(uid);
            // Remove then Add keeps one entry per target and puts it last: enabling A, B, then A
            // again leaves [B, A], so A is current until it is done, then B.
            _enabled.Remove(target);
            _enabled.Add(target);
        }

        private InteractionManager.Target Current()
        {
            return _enabled.LastOrDefault(o => !o.Done);
        }

        /// <summary>
        /// Holds the opener for the backpack window, made through WindowsController with a string
        /// argument; Act passes the target's Panel as that argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
