using System;
using System.Collections.Generic;
using UnityEngine;

namespace Setting.Models
{
    /// <summary>
    /// The things that are stations once built.
    /// </summary>
    [CreateAssetMenu(menuName = "Setting/Stations", fileName = "Stations")]
    public class Stations : ScriptableObject
    {
        [Serializable]
        public class Station
        {
            public string Uid;
        }

        public List<Station> List = new List<Station>();
    }
}
