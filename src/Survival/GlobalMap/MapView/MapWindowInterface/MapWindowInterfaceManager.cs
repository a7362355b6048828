using Acme.Gui.Abstractions;
using Acme.Gui.Signals;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    /// <summary>
    /// The sea map window. It lies directly over the HUD, so closing it closes every window
    /// opened over it as well.
    /// </summary>
    public class MapWindowInterfaceManager : AbstractWindowManager
    {
        private readonly UIMapWindowInterface _view;
        private readonly OnBackFull _onBackFull;

        public MapWindowInterfaceManager(UIMapWindowInterface view, OnBackFull onBackFull) : base(view)
        {
            _view = view;
            _onBackFull = onBackFull;
        }

        public override void Listen()
        {
            _view.Listen(Close);
        }

        public void Close()
        {
            _onBackFull.Fire();
        }
    }
}
