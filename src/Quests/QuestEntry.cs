/*
 * Stores the mutable, serializable state of a started quest: state, condition progress, type tags,
 * interaction objects and icon name. The Quest constructor copies from the definition, while the
 * other constructor takes stored values as given.
 */
using System;
using System.Collections.Generic;
using Quests.Enums;

namespace Quests
{
    [System.Serializable]
    public class QuestEntry
    {
        public string Uid;
        public long Timestart;
        public QuestState State;
        public List<ConditionEntry> Conditions;
        public List<QuestType> QuestTypes;
        public List<string> InterObjects;
        public bool IsShowed;
        public string Icon;
        public string EventStart;

        public QuestEntry(Quest q)
        {
            Uid = q.Uid;
            // Local-time ticks, in 100-nanosecond units, taken when the entry is created.
            Timestart = DateTime.Now.Ticks;
            Conditions = new List<ConditionEntry>();
            State = QuestState.Awake;
            EventStart = q.EventStart;

            // Conditions are added one per definition condition, in the same order, so indexes
            // line up with Quest.Conditions.
            foreach (var cond in q.Conditions)
            {
                Conditions.Add(new ConditionEntry(cond));
            }

            QuestTypes = new List<QuestType>();

            foreach (var type in q.QuestTypes)
            {
                // Types are copied into new objects, so changing them here leaves the definition
                // untouched.
                QuestTypes.Add(new QuestType(type.Type, type.Parameter));
            }

            // Only the sprite name is kept, and the definition must have an Icon.
            Icon = q.Icon.name;
            InterObjects = new List<string>();
            foreach (var item in q.InteractionObjects)
            {
                InterObjects.Add(item);
            }
        }

        /// <summary>
        /// The lists are stored as passed in, and EventStart is left null.
        /// </summary>
        public QuestEntry(string uid, long timestart, QuestState state, List<ConditionEntry> conditions,
            List<QuestType> questTypes, List<string> interObjects, bool isShowed, string icon)
        {
            Uid = uid;
            Timestart = timestart;
            State = state;
            Conditions = conditions;
            QuestTypes = questTypes;
            InterObjects = interObjects;
            IsShowed = isShowed;
            Icon = icon;
        }
    }
}
