/*
 * Serializable save models: the player record with position, progression, currency, survival
 * stats, containers and recipes, and the clamped Status used for hunger, thirst and health. It
 * also holds the tutorial done flag.
 */
using System.Collections.Generic;
using Quests;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Save.Models
{
    [System.Serializable]
    public class PlayerJson
    {
        public Vector3 Position;
        public string Name = "Player";
        public int Level;
        public float CurrentExpirience;
        public int Dublon;
        public bool IsDie;
        public RespawnType RespawnType;
        public string Death;
        public Status Hunger;
        public Status Thirst;
        public Status Health;

        public List<Containers.Models.StorageJson> Containers;
        public string[] UidEntries;
        public LongEntry[] Entries;
        public List<Ingredient> SavedItems;
        public List<string> RecipeUids;
        /// <summary>
        /// Parallel to RecipeUids: the entry at the same position holds the ticks when that recipe
        /// was added.
        /// </summary>
        public List<long> RecipeTimers;
        public float TotalPlayerTime;
        public float CurrentWorldTime;
    }

    [System.Serializable]
    public class Status
    {
        public int Value;
        public float AdvTimer;
        public float Timer;
        public int Step;
        public int Max = 100;

        public bool IsMaximum => Value >= Max;

        /// <summary>
        /// Clamps into 0..Max so Change cannot push past the bar. Value 95 with Change(10) gives
        /// 100, and Change(-200) gives 0.
        /// </summary>
        public void SetValue(int value)
        {
            Value = Mathf.Clamp(value, 0, Max);
        }

        public void Change(int delta)
        {
            SetValue(Value + delta);
        }
    }

    [System.Serializable]
    public class RecipeJson
    {
    }
    
    [System.Serializable]
    public class TutorialJson
    {
        public bool IsTutorialDone;
    }
}
