using System.Collections.Generic;
using System.Linq;
using Survival.GlobalMap.Data;

namespace Survival.GlobalMap
{
    /// <summary>
    /// The player's moves between anchors on the sea map and the regions still to discover.
    /// </summary>
    public class GlobalMapManager
    {
        private readonly AvailablePlacesManager _places;
        private readonly IslandsSystem _islands;

        public GlobalMapManager(AvailablePlacesManager places, IslandsSystem islands)
        {
            _places = places;
            _islands = islands;
        }

        public int GetAnchorTripTime(int anchor)
        {
            return _islands.GetTripTime(anchor);
        }

        public void MoveToAnchor(int anchor)
        {
            _places.VisitAnchor(anchor);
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
