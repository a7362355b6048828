/*
 * Serializable progress record for one quest condition. The constructor from QuestConditionEntry
 * copies only Key, leaving Icon null and the numbers at zero.
 */
namespace Quests
{
    [System.Serializable]
    public class ConditionEntry
    {
        public string Key;
        public string Icon;
        public double Value;
        public bool IsAnalized;
        public double Count;

        public ConditionEntry(string key, string icon)
        {
            Key = key;
            Icon = icon;
            Value = 0;
            Count = 0;
        }

        public ConditionEntry(QuestConditionEntry entry)
        {
            Key = entry.Key;
        }
    }
}
