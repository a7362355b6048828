/*
 * Serializable per-island entry: the island's Index, the list of things it requires, its Water,
 * Food and Time cost, and a Prize string with a ProbalityPrize number.
 */
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace Survival.Islands.Data {
    [System.Serializable]
    public class IslandRequiredModel {
        public Index              Index;

        public List<Requirement>     Requirements;
        public CostModel Cost;

        public string Prize;
        public int    ProbalityPrize;

        [System.Serializable]
        public class Requirement {
            public string Uid;
            public int Count;
            /// <summary>
            /// When true, Uid and Count are checked against built constructions; when false,
            /// against item counts in the container.
            /// </summary>
            public bool Constructions;
        }

        [System.Serializable]
        public class CostModel {
            public int Water;
            public int Food;
            public int Time;
        }
    }
}
