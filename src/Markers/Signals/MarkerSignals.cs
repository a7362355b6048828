using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    /// <summary>
    /// Puts a marker on the HUD.
    /// </summary>
    public class ListenMarker : Signal<Marker, ListenMarker> { }

    /// <summary>
    /// Takes a marker off the HUD.
    /// </summary>
    public class UnlistenMarker : Signal<Marker, UnlistenMarker> { }
}
