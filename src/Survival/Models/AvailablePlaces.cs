using System.Collections.Generic;
using System.Linq;
using Survival.Islands.Data;

namespace Survival.Models
{
    /// <summary>
    /// Saved progress on the sea map: the anchors, regions and islands the player knows, which are
    /// open and how often each was visited.
    /// </summary>
    [System.Serializable]
    public class AvailablePlaces
    {
        public List<PlaceInt> Anchors = new List<PlaceInt>();
        public List<PlaceInt> Regions = new List<PlaceInt>();
        public List<IslandPlace> Islands = new List<IslandPlace>();
        /// <summary>
        /// The anchor the raft lies at: the one visited last.
        /// </summary>
        public int Anchor = 1;

        public AvailablePlaces()
        {
        }

        public AvailablePlaces(IEnumerable<Index> islands)
        {
            AddIslands(islands);
        }

        public void AddAnchor(PlaceInt anchor)
        {
            if (GetAnchor(anchor.Index) == null)
            {
                Anchors.Add(anchor);
            }
        }

        public void AddRegion(PlaceInt region)
        {
            if (Regions.All(r => r.Index != region.Index))
            {
                Regions.Add(region);
            }
        }

        /// <summary>
        /// Islands seen from an anchor become known and open; known ones are left as they are.
        /// </summary>
        public void AddIslands(IEnumerable<Index> islands)
        {
            foreach (var island in islands)
            {
                if (GetIsland(island) == null)
                {
                    Islands.Add(new IslandPlace {Island = island, Open = true});
                }
            }
        }

        /// <summary>
        /// Null for an anchor the player does not know.
        /// </summary>
        public PlaceInt GetAnchor(int anchor)
        {
            return Anchors.FirstOrDefault(a => a.Index == anchor);
        }

        public IEnumerable<int> GetOpenRegions()
        {
            return Regions.Where(r => r.Open).Select(r => r.Index);
        }

        public bool IslandIsOpen(Index island)
        {
            var place = GetIsland(island);
            return place != null && place.Open;
        }

        public void SetIslandOpen(Index island)
        {
            var place = GetIsland(island);
            if (place == null)
            {
                place = new IslandPlace {Island = island};
                Islands.Add(place);
            }

            place.Open = true;
        }

        /// <summary>
        /// Counts the visit, moves the raft there and opens the anchor's region.
        /// </summary>
        public void VisitAnchor(int anchor, int region)
        {
            GetAnchor(anchor).VisitCount++;
            Anchor = anchor;

            var place = Regions.FirstOrDefault(r => r.Index == region);
            if (place == null)
            {
                place = new PlaceInt(region, true, 0);
                Regions.Add(place);
            }

            place.Open = true;
            place.VisitCount++;
        }

        public void VisitIsland(Index island)
        {
            var place = GetIsland(island);
            if (place == null)
            {
                place = new IslandPlace {Island = island, Open = true};
                Islands.Add(place);
            }

            place.VisitCount++;
        }

        public override string ToString()
        {
            return $"anchors {Anchors.Count}, open regions {GetOpenRegions().Count()}, islands {Islands.Count}";
        }

        private IslandPlace GetIsland(Index island)
        {
            return Islands.FirstOrDefault(i => i.Island == island);
        }

        [System.Serializable]
        public class IslandPlace
        {
            public Index Island;
            public bool Open;
            public int VisitCount;
        }
    }
}
