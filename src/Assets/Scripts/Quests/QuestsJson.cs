/*
 * Wraps a list of quest entries for JSON serialization, converting each QuestEntry into a
 * JsonQuestEntry, in list order, into an array.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Quests
{
    [System.Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson(List<global::Quests.QuestEntry> entries)
        {
            Quests = entries.Select(entry => new JsonQuestEntry(entry)).ToArray();
        }
    }
}
