using Statistics.Signals;
using UnityEngine;

namespace DamageSystem
{
    /// <summary>
    /// Deals a weapon's damage to the enemy it hit: the HUD shows the number dealt (the statistic
    /// "show.damage.&lt;enemy&gt;", which the HUD controls turn into the enemy damage text).
    /// </summary>
    public class DamageManager
    {
        private readonly StatisticsAdd _statisticsAdd;

        public DamageManager(StatisticsAdd statisticsAdd)
        {
            _statisticsAdd = statisticsAdd;
        }

        public void DoDamage(GameObject target, float damage)
        {
            _statisticsAdd.Fire("show.damage." + target.name, (int) damage);
        }
    }
}
