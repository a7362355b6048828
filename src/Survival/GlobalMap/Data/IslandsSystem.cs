/*
 * Answers sea-map lookups from two serialized lists joined by anchor number: island queries search
 * the island list, and region or trip-time queries find the anchor's entry in the anchor list.
 * Lookups by a single key use First, so a missing island or anchor throws
 * InvalidOperationException, and with duplicate keys the earliest entry wins.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    /// <summary>
    /// The sea map (asset "IslandsSystem"): each island with its type, the anchor it is seen from
    /// and the quest that opens it; each anchor with its region and trip time.
    /// </summary>
    public class IslandsSystem : ScriptableObject
    {
        [SerializeField]
        private List<IslandEntry> _islands = new List<IslandEntry>();
        [SerializeField]
        private List<AnchorEntry> _anchors = new List<AnchorEntry>();

        public IslandEntry GetModelIsland(Index island)
        {
            return _islands.First(i => i.Island == island);
        }

        public List<IslandEntry> GetModelsIsland(string quest)
        {
            // The quest must match exactly; the result is empty when no island names it.
            return _islands.Where(i => i.Quest == quest).ToList();
        }

        public int GetAnchor(Index island)
        {
            return GetModelIsland(island).Anchor;
        }

        public List<Index> GetIslandsFromAnchor(int anchor)
        {
            // Islands come back in list order, and the result is empty when no island uses this
            // anchor.
            return _islands.Where(i => i.Anchor == anchor).Select(i => i.Island).ToList();
        }

        public int GetRegion(int anchor)
        {
            return GetAnchorEntry(anchor).Region;
        }

        public int GetTripTime(int anchor)
        {
            return GetAnchorEntry(anchor).TripTime;
        }

        private AnchorEntry GetAnchorEntry(int anchor)
        {
            return _anchors.First(a => a.Anchor == anchor);
        }

        [System.Serializable]
        public class IslandEntry
        {
            public Index Island;
            public IslandTypes Type;
            /// <summary>
            /// Must equal the Anchor of some AnchorEntry for region and trip-time lookups to
            /// succeed.
            /// </summary>
            public int Anchor;
            public string Quest;
        }

        [System.Serializable]
        public class AnchorEntry
        {
            public int Anchor;
            public int Region;
            public int TripTime;
        }
    }
}
