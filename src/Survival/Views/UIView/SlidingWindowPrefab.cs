using Acme.Gui.Abstractions;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Base of the popups that slide in over the current screen. The slide itself is the prefab's
    /// animation; showing, hiding and the close path are the window prefab's.
    /// </summary>
    public class SlidingWindowPrefab : AbstractWindowPrefab
    {
    }
}
