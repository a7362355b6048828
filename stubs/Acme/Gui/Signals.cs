// Replacement for the maker's GUI framework (Acme.Gui.Signals): the window signals (back, back to the root, pause)
// and the open signals that WindowsController.Window<...>() hands out.
using System;
using Zenject;

namespace Acme.Gui.Signals
{
    /// Closes the top window.
    public class OnBack : Signal<OnBack>
    {
    }

    /// Closes every window down to the root window.
    public class OnBackFull : Signal<OnBackFull>
    {
    }

    /// The game is paused (true) or resumed (false).
    public class Pause : Signal<bool, Pause>
    {
    }

    /// Opens the window TManager.
    public class OpenSignal<TManager>
    {
        private readonly Action _open;

        public OpenSignal(Action open)
        {
            _open = open;
        }

        public void Fire()
        {
            _open();
        }
    }

    /// Opens the window TManager with an argument (IOpen<TArg>.Open).
    public class OpenSignal<TManager, TArg>
    {
        private readonly Action<TArg> _open;

        public OpenSignal(Action<TArg> open)
        {
            _open = open;
        }

        public void Fire(TArg value)
        {
            _open(value);
        }
    }

    public static class OpenSignalExtensions
    {
        /// Opens a window that takes a list of callbacks, passed one by one: Fire(onYes, onNo).
        public static void Fire<TManager>(this OpenSignal<TManager, Action[]> signal, params Action[] actions)
        {
            signal.Fire(actions);
        }
    }
}
