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
    /// The interaction object the player stands at, as the action button reaches it: InteractionEnable
    /// turns an object on, and the action opens the backpack window on that object's panel.
    /// </summary>
    public class InteractionActivity : IActivity
    {
        private readonly InteractionObjectsDatabase _db;
        private readonly InteractionManager _interactionManager;
        private readonly ScreenStateChange _screenState;
        private readonly Transitions _transitions;

        private InteractionManager.Target _current;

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
            return state == ScreenState.None && _current != null;
        }

        public void Act()
        {
            _interactionManager.Interact(_current);
            _screenState.Fire(ScreenState.Backpack);
            _transitions.Backpack.Fire(_current.Panel);
        }

        public bool Check()
        {
            return false;
        }

        private void OnInteractionEnable(string uid)
        {
            _current = _db.Get(uid);
        }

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
