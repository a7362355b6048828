using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;

namespace Survival.GlobalMap
{
    /// <summary>
    /// The player's trips to islands: which islands the map lists and whether they are open, the
    /// running trip and its end, and the visit on arrival.
    /// </summary>
    public class JourneyManager
    {
        private readonly AvailablePlacesManager _places;
        private readonly IslandRequired _required;

        private float _tripEnd;

        public JourneyManager(AvailablePlacesManager places, IslandRequired required)
        {
            _places = places;
            _required = required;
        }

        public AvailablePlaces.IslandPlace GetAvailableIsland(Index island)
        {
            return _places.Places.Islands.Find(i => i.Island == island);
        }

        public void MoveToIsland(Index island)
        {
            _tripEnd = Time.realtimeSinceStartup + _required.GetCost(island).Time;
        }

        /// <summary>
        /// Whole seconds until the running trip ends, on the clock of the trip's timer; 0 when no
        /// trip is running.
        /// </summary>
        public int GetTripRemainingTime()
        {
            var left = (int) (_tripEnd - Time.realtimeSinceStartup);
            return left > 0 ? left : 0;
        }

        public void VisitIsland(Index island)
        {
            _tripEnd = 0;
            _places.VisitIsland(island);
        }
    }
}
