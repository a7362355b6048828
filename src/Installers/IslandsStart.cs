using Acme.Gui;
using Survival.GlobalMap;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Models;
using UI.Hud;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Starts the sea: loads the places of the map, puts the world markers on the HUD, builds the
    /// islands around the raft's anchor and, after the first frame, hides the map until its window opens.
    /// </summary>
    public class IslandsStart : IInitializable, ITickable
    {
        private readonly AvailablePlacesManager _places;
        private readonly MapIslandGenerator _map;
        private readonly IslandsGenerator _islands;
        private readonly UIHudController _hud;
        private readonly HudMarkerManager _markers;
        private bool _mapHidden;

        public IslandsStart(AvailablePlacesManager places, MapIslandGenerator map, IslandsGenerator islands,
            UIHudController hud, HudMarkerManager markers)
        {
            _places = places;
            _map = map;
            _islands = islands;
            _hud = hud;
            _markers = markers;
        }

        public void Initialize()
        {
            _places.Load();
            _hud.Attach(_markers);
            // The map lays out its paths while it is shown; the islands take their places from it. It
            // stays shown until its Start has run on the first frame, so it hears every quest step.
            _map.Show(true);
            _islands.Generate(_places.Places.Anchor);
        }

        public void Tick()
        {
            if (_mapHidden) return;
            _mapHidden = true;
            _map.Show(false);
        }
    }
}
