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
    /// islands around the raft's anchor and hides the map until its window opens.
    /// </summary>
    public class IslandsStart : IInitializable
    {
        private readonly AvailablePlacesManager _places;
        private readonly MapIslandGenerator _map;
        private readonly IslandsGenerator _islands;
        private readonly UIHudController _hud;
        private readonly HudMarkerManager _markers;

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
            // The map lays out its paths while it is shown; the islands take their places from it.
            _map.Show(true);
            _islands.Generate(_places.Places.Anchor);
            _map.Show(false);
        }
    }
}
