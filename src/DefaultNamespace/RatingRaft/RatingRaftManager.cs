/*
 * Sums the Rating of the recipe behind each built item whenever the buildings list changes, and
 * keeps that total for GetCurrentRating. Items with no matching recipe add nothing.
 */
using System.Collections.Generic;
using Survival.Signals;
using Things.Models;

namespace DefaultNamespace.RatingRaft
{
    public class RatingRaftManager
    {
        private readonly Items _items;
        private readonly BuildingsChange _buildingsChange;

        private int _currentRating;

        public RatingRaftManager(Items items, BuildingsChange buildingsChange)
        {
            _items = items;
            _buildingsChange = buildingsChange;
            
            _buildingsChange.Listen(OnBuildingChange);
        }

        /// <summary>
        /// Recomputes the total from scratch each time instead of adding to the old one, so removed
        /// buildings drop out. A null list keeps the previous rating.
        /// </summary>
        private void OnBuildingChange(List<string> buildedItems)
        {
            if (buildedItems == null)
                return;
            
            var rating = 0;
            foreach (var item in buildedItems)
            {
                var recipe = _items.GetRecipeWithResultItem(item);
                if (recipe == null) 
                    continue;
                rating += recipe.Rating;
            }

            _currentRating = rating;
        }

        public int GetCurrentRating() => _currentRating;
    }
}
