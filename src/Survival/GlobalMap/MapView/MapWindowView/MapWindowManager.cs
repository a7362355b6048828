using Acme.Gui.Signals;

namespace Survival.GlobalMap.MapView.MapWindowView
{
    /// <summary>
    /// Closes the sea map from a popup opened over it, together with every window above it.
    /// </summary>
    public class MapWindowManager
    {
        private readonly OnBackFull _onBackFull;

        public MapWindowManager(OnBackFull onBackFull)
        {
            _onBackFull = onBackFull;
        }

        public void OnClose()
        {
            _onBackFull.Fire();
        }
    }
}
