using System;
using Survival.Controllers;
using UnityEngine;

namespace Save.Models
{
    /// <summary>
    /// The ways back to life after death and the coins each one costs; the seconds of play for hunger
    /// and thirst to lose a point, and the health an empty one takes each such step.
    /// </summary>
    [CreateAssetMenu(menuName = "Save/StatusesSettings", fileName = "StatusesSettings")]
    public class StatusesSettings : ScriptableObject
    {
        [Serializable]
        public class RespawnSetting
        {
            public RespawnType Type;
            public int DublonCost;
        }

        public RespawnSetting[] RespawnsSettings;
        public float HungerSeconds;
        public float ThirstSeconds;
        public int Damage;
    }
}
