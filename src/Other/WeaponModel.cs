using System;

namespace Other
{
    /// <summary>
    /// How a weapon hits: its reach, its damage range and the time one attack takes.
    /// </summary>
    [Serializable]
    public class WeaponModel
    {
        public float Range;
        public float MinDamage;
        public float MaxDamage;
        public float TimeForAttack;
    }
}
