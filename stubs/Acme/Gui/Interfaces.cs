// Replacement for the maker's GUI framework (Acme.Gui.Interfaces): the kinds of windows and panels.
using UnityEngine;

namespace Acme.Gui.Interfaces
{
    /// A window opened with an argument: WindowsController calls Open before showing it.
    public interface IOpen<in T>
    {
        void Open(T value);
    }

    /// A popup: opened over the current window, which stays visible but stops listening.
    public interface IPopUp
    {
    }

    /// A root window: opening it closes every window; back does not close it.
    public interface IRootWindow
    {
    }

    /// A panel: a manager whose view is attached under a window or the HUD.
    public interface IPanel
    {
        string Uid { get; }

        void Attach(Transform parent);

        void Detach();

        void Listen();

        void Unlisten();
    }
}
