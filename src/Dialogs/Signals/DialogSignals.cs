using Zenject;

namespace Dialogs.Signals
{
    /// <summary>
    /// Starts the dialog with the given key.
    /// </summary>
    public class DialogStart : Signal<string, DialogStart> { }

    /// <summary>
    /// Groups the dialog signals.
    /// </summary>
    public class DialogSignals
    {
        public readonly DialogStart Start;

        public DialogSignals(DialogStart start)
        {
            Start = start;
        }
    }
}
