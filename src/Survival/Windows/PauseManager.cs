/*
 * Pause window. Show fires Pause(true) before the base show. Resume fires OnBack, then
 * Pause(false), and resets the screen state to None. New game opens the NewGameManager window
 * through Transitions without unpausing.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Pause menu: the game stays paused while it is open; resume goes back to the world, new
    /// game asks to start over.
    /// </summary>
    public class PauseManager : AbstractWindowManager
    {
        private readonly UIPauseWindow _view;
        private readonly OnBack _onBack;
        private readonly Pause _pause;
        private readonly ScreenStateChange _screenState;
        private readonly Transitions _transitions;

        public PauseManager(UIPauseWindow view, OnBack onBack, Pause pause, ScreenStateChange screenState,
            Transitions transitions) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _pause = pause;
            _screenState = screenState;
            _transitions = transitions;
        }

        public override void Show()
        {
            _pause.Fire(true);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnResume, OnNewGame);
        }

        private void OnResume()
        {
            _onBack.Fire();
            _pause.Fire(false);
            _screenState.Fire(ScreenState.None);
        }

        private void OnNewGame()
        {
            // The game stays paused on this path; only OnResume fires Pause(false).
            _transitions.NewGame.Fire();
        }

        /// <summary>
        /// Holds the open signals this window uses; the NewGame signal is taken from
        /// WindowsController once, at construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NewGameManager> NewGame;

            public Transitions(WindowsController window)
            {
                NewGame = window.Window<NewGameManager>();
            }
        }
    }
}
