using Survival.Components;
using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// The player opens a placed station.
    /// </summary>
    public class OpenStation : Signal<UIStationComponent, OpenStation>
    {
    }
}
