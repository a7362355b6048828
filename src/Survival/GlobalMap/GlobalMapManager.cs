using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Models;

namespace Survival.GlobalMap
{
    /// <summary>
    /// The player's moves between anchors on the sea map and the regions still to discover.
    /// </summary>
    public class GlobalMapManager
    {
        private readonly AvailablePlacesManager _places;
        private readonly IslandsSystem _islands;
        private readonly MapIslandGenerator _map;
        private readonly IslandsGenerator _islandsGenerator;

        public GlobalMapManager(AvailablePlacesManager places, IslandsSystem islands, MapIslandGenerator map,
            IslandsGenerator islandsGenerator)
        {
            _places = places;
            _islands = islands;
            _map = map;
            _islandsGenerator = islandsGenerator;
        }

        public int GetAnchorTripTime(int anchor)
        {
            return _islands.GetTripTime(anchor);
        }

        /// <summary>
        /// The token sails along the path to the anchor; the raft leaves the islands around it and
        /// finds those of the anchor when the trip time is over.
        /// </summary>
        public void MoveToAnchor(int anchor)
        {
            _places.VisitAnchor(anchor);
            // The places of the map's path run in anchor order from anchor 1: the way to anchor n
            // is place n - 1.
            _map.MoveTo(anchor - 1);
            _islandsGenerator.Clear();
            DOVirtual.DelayedCall(GetAnchorTripTime(anchor), () => _islandsGenerator.Generate(anchor));
        }

        /// <summary>
        /// Regions known on the map but not open yet.
        /// </summary>
        public List<int> GetAvailableToDiscoverRegions()
        {
            return _places.Places.Regions.Where(r => !r.Open).Select(r => r.Index).ToList();
        }
    }
}
