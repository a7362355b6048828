using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DefaultNamespace.Survival.Islands;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.PopWindows;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    /// <summary>
    /// The sea map window. It lies directly over the HUD, so closing it closes every window
    /// opened over it as well. While it is open the map shows the known places: the open islands
    /// with their icons, clouds over the regions not open, the known anchors and the raft's token
    /// at its anchor; a tap on a known anchor offers to sail there.
    /// </summary>
    public class MapWindowInterfaceManager : AbstractWindowManager
    {
        private readonly UIMapWindowInterface _view;
        private readonly OnBackFull _onBackFull;
        private readonly MapIslandGenerator _map;
        private readonly AvailablePlacesManager _places;
        private readonly IslandsSystem _islandsSystem;
        private readonly IslandPrefabs _islandPrefabs;
        private readonly Transitions _transitions;

        public MapWindowInterfaceManager(UIMapWindowInterface view, OnBackFull onBackFull, MapIslandGenerator map,
            AvailablePlacesManager places, IslandsSystem islandsSystem, IslandPrefabs islandPrefabs,
            Transitions transitions) : base(view)
        {
            _view = view;
            _onBackFull = onBackFull;
            _map = map;
            _places = places;
            _islandsSystem = islandsSystem;
            _islandPrefabs = islandPrefabs;
            _transitions = transitions;
        }

        public override void Show()
        {
            var places = _places.Places;
            _map.Show(true);
            _map.SetVisibleRegions(places.GetOpenRegions().ToList());
            _map.SetVisibleAnchors(places.Anchors.Where(a => a.Open).Select(a => a.Index).ToList());
            // Until the raft has visited its anchor, the token waits on the way there.
            _map.InstantMoveToAnchor(places.Anchor, places.GetAnchor(places.Anchor).VisitCount == 0 ? 0.1f : 0f);
            for (var i = 0; i <= _map.GetMaxIslands(); i++)
            {
                var island = new Index(i);
                if (_places.IslandIsOpen(island))
                {
                    _map.SetIslandSprite(i, _islandPrefabs.GetMapIcon(_islandsSystem.GetModelIsland(island).Type));
                }
            }

            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            _map.Show(false);
            base.Hide(onComplete);
        }

        public override void Listen()
        {
            _view.Listen(Close);
            for (var i = 0; i <= _map.GetMaxIslands(); i++)
            {
                var island = new Index(i);
                _map.ListenIslandButtons(OnIsland, i, island, _places.IslandIsOpen(island));
            }

            var places = _places.Places;
            _map.ListenAnchorButtons(_transitions.AnchorSwim.Fire,
                places.Anchors.Where(a => a.Open).Select(a => a.Index).ToList());
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _map.Unlisten();
        }

        public void Close()
        {
            _onBackFull.Fire();
        }

        private void OnIsland(Index island)
        {
            Debug.Log("[MapWindowInterfaceManager] Island " + island);
        }

        /// <summary>
        /// Holds the window signals this manager can open.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AnchorSwimManager, int> AnchorSwim;

            public Transitions(WindowsController window)
            {
                AnchorSwim = window.Window<AnchorSwimManager, int>();
            }
        }
    }
}
