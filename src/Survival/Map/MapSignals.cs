using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Signals of the sea map camera.
    /// </summary>
    public class MapSignals
    {
        public class ZoomIn : Signal<ZoomIn>
        {
        }
    }
}
