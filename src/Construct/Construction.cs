using System;
using Survival.Signals;
using UnityEngine;

namespace Construct
{
    /// <summary>
    /// A piece the player can place: its prefab and scale, the spot it takes and what must hold it
    /// up.
    /// </summary>
    [Serializable]
    public class Construction
    {
        public enum ConstructionKind
        {
            Default,
            HighStructure
        }

        public string Uid;
        public GameObject Prefab;
        public float Scale = 1f;
        public ConstructionKind Kind;
        public Air Placement = Air.Ground;
        public SectionType SectionType;
        public SectionType SupprotType;
    }
}
