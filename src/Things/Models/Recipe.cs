using System;
using System.Collections.Generic;

namespace Things.Models
{
    /// <summary>
    /// A craft recipe: the ingredients it takes, the result it gives, and how it is studied and unlocked.
    /// </summary>
    [Serializable]
    public class Recipe
    {
        public string Uid;
        public string Icon;
        public List<Ingredient> Ingredients = new List<Ingredient>();
        public Ingredient Result;
        public int Exp;
        public int Level;
        public string Requirement = string.Empty;
        public int Time;
        public long SpeedUpTime;
        public int UnlockCost;
        public int Rating;
        public bool IsVisible = true;
        public int Order;
    }
}
