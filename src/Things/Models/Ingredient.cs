using System;

namespace Things.Models
{
    /// <summary>
    /// An amount of a thing, as recipes, rewards and saves list it; Item is the database entry of Thing.
    /// </summary>
    [Serializable]
    public class Ingredient
    {
        public ThingType Thing;
        public int Amount;
        [NonSerialized] public Item Item;
    }
}
