/*
 * Keeps the saved record of which map places are known, opened and visited. Places loads lazily
 * from the data service under a settings-derived key. When nothing is saved, Clear builds a fresh
 * record seeded from anchor 1 and saves it. Every mutating call saves straight away, and the
 * constructor subscribes to tutorial quest starts so that islands tied to a quest open and their
 * markers refresh.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap{
    public class AvailablePlacesManager {
        private readonly IDataService _dataService;
        private readonly IslandsSystem _islandsSystem;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsGenerator _islandsGenerator;
        private string _saveKey;
        private AvailablePlaces _places;

        public AvailablePlaces Places {
            // The first access loads. Load goes through Clear when nothing is saved, and by the
            // time Clear reaches AddFirstPlaces, _places is already set, so the getter does not
            // recurse.
            get {
                if (_places == null) {
                    Load();
                }

                return _places;
            }
        }

        public AvailablePlacesManager(IDataService dataService, IslandsSystem islandsSystem, 
            AnchorsTrip anchorsTrip, IslandsGenerator islandsGenerator, TutorialQuestStart tutorialQuestStart) {
            _dataService = dataService;
            _islandsSystem = islandsSystem;
            _islandsGenerator = islandsGenerator;
            _anchorsTrip = anchorsTrip;
            _saveKey = SettingsPrefs.GetKey(nameof(AvailablePlacesManager));
            // From construction on, each tutorial quest start reaches TryOpenIsland.
            tutorialQuestStart.Listen(TryOpenIsland);
          
        }

        public void Save() {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), Places);
            _dataService.SetObject(_saveKey,Places); 
        }

        public void Load() {
            if (_dataService.Has(_saveKey)) {
                _places = _dataService.GetObject<AvailablePlaces>(_saveKey);
            } else {
                Clear();
            }
            Debug.Log(string.Format("[{0}] Load {1}", GetType(), Places));
        }

        public void Clear() {
            // The new record starts with the islands visible from anchor 1.
            _places = new AvailablePlaces(_islandsSystem.GetIslandsFromAnchor(1));
            AddFirstPlaces();
            Save();
        }

        public void AddFirstPlaces() {
            // Anchor 1 is registered both as an anchor and as a region, together with the place
            // built as regionZero.
            var firstAnchor = new PlaceInt(1, true, 1);
            var regionZero = new PlaceInt(2, false, 0);
            Places.AddIslands(_islandsSystem.GetIslandsFromAnchor(1));
            Places.AddAnchor(firstAnchor);
            Places.AddRegion(firstAnchor);
            Places.AddRegion(regionZero);
        }
        
        public bool IslandIsOpen(Index island) {
            return Places.IslandIsOpen(island);
        }

        private void TryOpenIsland(string quest) {
            var models = _islandsSystem.GetModelsIsland(quest);
            // A quest with no island models changes nothing and saves nothing.
            if (models.Count == 0) {
                return;
            }

            var opened = "Open island ";
            foreach (var model in models) {
                var index = model.Island;
                Places.SetIslandOpen(index);
                // Saves once per island rather than once at the end.
                Save();
                _islandsGenerator.UpdateMarker(index);
                opened = opened + index + " ";
            }
        }

        public void VisitIsland(Index island) {
            Places.VisitIsland(island);
            Save();
        }

        public void VisitAnchor(int anchor) {
            // Only on the first visit are the next reachable anchors added, each one only if it is
            // not already known. GetAnchor must find this anchor, since its VisitCount is read
            // directly.
            if (Places.GetAnchor(anchor).VisitCount == 0) {
                var nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
                foreach (var index in nextAnchors) {
                    if (Places.GetAnchor(index) == null) { 
                        Places.AddAnchor(new PlaceInt(index, true, 0));
                    }
                }
            }
            // The visit is recorded with the anchor's region, then every island visible from the
            // anchor is added before a single save.
            var region = _islandsSystem.GetRegion(anchor);
            Places.VisitAnchor(anchor, region);
            var visibleIslands = _islandsSystem.GetIslandsFromAnchor(anchor);
            Places.AddIslands(visibleIslands);
            Save();
        }

        public override string ToString() {
            return Places.ToString();
        }
    }
}
