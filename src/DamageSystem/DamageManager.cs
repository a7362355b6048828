using Survival.Signals;
using UnityEngine;

namespace DamageSystem
{
    /// <summary>
    /// Deals a weapon's damage to what it hit and shows the number where it landed.
    /// </summary>
    public class DamageManager
    {
        private readonly DamageWithPosition _damageWithPosition;

        public DamageManager(DamageWithPosition damageWithPosition)
        {
            _damageWithPosition = damageWithPosition;
        }

        public void DoDamage(GameObject target, float damage)
        {
            _damageWithPosition.Fire(target.name, (int) damage, target.transform.position);
        }
    }
}
