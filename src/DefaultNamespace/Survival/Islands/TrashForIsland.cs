/*
 * Serializable record of one trash object on an island: its uid and the numbered place it
 * occupies, with the place hidden in the inspector.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Islands {
    [System.Serializable]
    public class TrashForIsland {
        public TrashForIsland(string uid, int place) {
            Uid = uid;
            Place = place;
        }

        public string Uid;
        [HideInInspector]
        public int      Place;
    }
}
