using System.Collections.Generic;
using Survival.Islands;
using Survival.Islands.Data;

namespace Survival.Models
{
    /// <summary>
    /// Keeps the islands spawned in the world so their map markers can follow the opened places.
    /// </summary>
    public class IslandsGenerator
    {
        private readonly Dictionary<Index, IslandManager> _islands = new Dictionary<Index, IslandManager>();

        /// <summary>
        /// Does nothing for an island that is not spawned.
        /// </summary>
        public void UpdateMarker(Index island)
        {
            if (_islands.TryGetValue(island, out var manager))
            {
                manager.UpdateMarker();
            }
        }
    }
}
