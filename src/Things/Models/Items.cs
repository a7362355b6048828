/*
 * ScriptableObject holding the item list and the recipe list. Reading List or Recipes runs Link
 * once per instance. Link sets each recipe's Result.Item and each ingredient's Item to the item
 * whose uid matches, or to null if none matches. Get searches the list linearly by uid and does
 * not link. GetRecipe returns the first recipe whose result uid matches, and
 * GetRecipeWithResultItem only forwards to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Things.Models
{
    /// <summary>
    /// The item and recipe database. Ingredients and results are linked to their items on first use.
    /// </summary>
    [CreateAssetMenu(menuName = "Things/Items", fileName = "Items")]
    public class Items : ScriptableObject
    {
        [SerializeField] private List<Item> _list = new List<Item>();
        [SerializeField] private List<Recipe> _recipes = new List<Recipe>();

        private bool _linked;

        public List<Item> List
        {
            get
            {
                Link();
                return _list;
            }
        }

        public List<Recipe> Recipes
        {
            get
            {
                Link();
                return _recipes;
            }
        }

        public Item Get(string uid)
        {
            return _list.Find(i => i.Uid.Uid == uid);
        }

        public Item Get(ThingType thing)
        {
            return Get(thing.Uid);
        }

        public Recipe GetRecipe(string uid)
        {
            return Recipes.FirstOrDefault(r => r.Result.Thing.Uid == uid);
        }

        public Recipe GetRecipeWithResultItem(string uid)
        {
            return GetRecipe(uid);
        }

        private void Link()
        {
            if (_linked)
            {
                return;
            }

            // The flag is set before linking, so recipes added or changed after the first read are
            // never linked again.
            _linked = true;
            foreach (var recipe in _recipes)
            {
                recipe.Result.Item = Get(recipe.Result.Thing);
                foreach (var ingredient in recipe.Ingredients)
                {
                    ingredient.Item = Get(ingredient.Thing);
                }
            }
        }
    }
}
