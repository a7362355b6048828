/*
 * One authored quest condition. Value is the target amount, and the HUD counter sums it only when
 * Visible is set.
 */
using Quests.Enums;

namespace Quests
{
    [System.Serializable]
    public class QuestConditionEntry
    {
        public string Key;
        public string KeyIcon;
        public bool IsBaseStep;
        public bool InInventory;
        public bool Visible;
        public ValueKeyEnum ValueKey;
        public double Value;
    }
}
