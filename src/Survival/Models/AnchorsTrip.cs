using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// The sea routes: which anchors can be reached from each anchor.
    /// </summary>
    [CreateAssetMenu(menuName = "Islands/AnchorsTrip", fileName = "AnchorsTrip")]
    public class AnchorsTrip : ScriptableObject
    {
        [SerializeField] private List<Trip> _trips = new List<Trip>();

        /// <summary>
        /// Empty for an anchor with no routes.
        /// </summary>
        public List<int> GetNextAnchors(int anchor)
        {
            var trip = _trips.FirstOrDefault(t => t.Anchor == anchor);
            return trip == null ? new List<int>() : new List<int>(trip.Next);
        }

        [System.Serializable]
        private class Trip
        {
            public int Anchor;
            public List<int> Next = new List<int>();
        }
    }
}
