using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Zenject;

namespace Survival.Models
{
    /// <summary>
    /// Keeps the islands spawned in the world so their map markers can follow the opened places.
    /// The islands around the raft are those seen from its anchor; they are built again when the
    /// raft reaches another anchor.
    /// </summary>
    public class IslandsGenerator
    {
        private readonly Dictionary<Index, IslandManager> _islands = new Dictionary<Index, IslandManager>();
        private readonly IslandsSystem _islandsSystem;
        private readonly DiContainer _container;
        private readonly IDataService _dataService;

        public IslandsGenerator(IslandsSystem islandsSystem, DiContainer container, IDataService dataService)
        {
            _islandsSystem = islandsSystem;
            _container = container;
            _dataService = dataService;
        }

        /// <summary>
        /// The fabric is taken when the islands are built, so the saved places do not need the map.
        /// </summary>
        public void Generate(int anchor)
        {
            Clear();
            var fabric = _container.Resolve<IslandsFabric>();
            foreach (var island in _islandsSystem.GetIslandsFromAnchor(anchor))
            {
                _islands[island] = island.IsTutorial()
                    ? fabric.CreateTutorialIsland(_dataService.Save)
                    : fabric.CreateIsland(island, _dataService.Save);
            }
        }

        public void Clear()
        {
            foreach (var island in _islands.Values)
            {
                island.DestroyIsland();
            }

            _islands.Clear();
        }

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
