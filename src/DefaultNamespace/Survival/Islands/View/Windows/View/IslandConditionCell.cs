/*
 * Plain holder for one requirement row's icon, description and amount widgets, which
 * IslandConditionsView fills after cloning the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class IslandConditionCell : MonoBehaviour
    {
        public Image Image;
        public Text Description;
        public Text Amount;
    }
}
