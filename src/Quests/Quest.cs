/*
 * Defines a quest as authored data: uid, icon, experience, rewards, conditions, type tags,
 * interaction steps and an optional event trigger string. QuestEntry copies from this when a quest
 * is started. SelectSteps groups support and main interaction selections. QuestType pairs a
 * Quest.Type with a string parameter and defaults to Other with an empty parameter.
 */
using System.Collections.Generic;
using System.Linq;
using InteractableInterface;
using Things.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Quests
{
    [System.Serializable]
    public class Quest
    {
        /// <summary>
        /// Data serialized under the old "Name" field still loads into Uid.
        /// </summary>
        [FormerlySerializedAs("Name")] public string Uid;
        public Sprite Icon;
        public int Exp;

        public bool Message;
        public bool Quiet;
        public List<Ingredient> Rewards;
        public List<QuestConditionEntry> Conditions;
        public List<QuestType> QuestTypes = new List<QuestType>();
        public List<SelectSteps> InteractableSelect = new List<SelectSteps>();

        public List<string> InteractionObjects = new List<string>();
        /// <summary>
        /// Statistic trigger as "name" or "name.N"; EventQuestStarter parses it.
        /// </summary>
        public string EventStart;

        [System.Serializable]
        public enum Type
        {
            Other,
            Island,
            Build,
            BuildInStation,
            Anchor,
            Last
        }

        public int LastStepNumber()
        {
            // Counts main steps across all selections and adds 2: selections with 3 and 1 main
            // steps give 6.
            return InteractableSelect.SelectMany(step => step.MainSteps, (step, main) => main).Count() + 2;
        }
    }

    [System.Serializable]
    public class SelectSteps
    {
        public List<global::InteractableInterface.Select> SupportSteps = new List<global::InteractableInterface.Select>();
        public List<global::InteractableInterface.Select> MainSteps = new List<global::InteractableInterface.Select>();
    }

    [System.Serializable]
    public class QuestType
    {
        public Quest.Type Type;
        public string Parameter;

        public QuestType()
        {
            Type = Quest.Type.Other;
            Parameter = string.Empty;
        }

        public QuestType(Quest.Type type, string parameter)
        {
            Type = type;
            Parameter = parameter;
        }
    }
}
