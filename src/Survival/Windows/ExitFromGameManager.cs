using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Asks whether to quit the game; OK quits, cancel and close go back to it.
    /// </summary>
    public class ExitFromGameManager : AbstractWindowManager, IPopUp
    {
        private readonly UIExitFromGameView _view;
        private readonly OnBack _onBack;

        public ExitFromGameManager(UIExitFromGameView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, _view.QuitGame);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
