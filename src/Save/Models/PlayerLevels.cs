using System;
using UnityEngine;

namespace Save.Models
{
    /// <summary>
    /// The experience each player level needs.
    /// </summary>
    [CreateAssetMenu(menuName = "Save/PlayerLevels", fileName = "PlayerLevels")]
    public class PlayerLevels : ScriptableObject
    {
        [Serializable]
        public class Level
        {
            public float Expirience;
        }

        public Level[] Levels;
    }
}
