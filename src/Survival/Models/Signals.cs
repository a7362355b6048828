using Zenject;

namespace Survival.Models
{
    /// <summary>
    /// A station recipe the player picked in the recipe list.
    /// </summary>
    public class StationRecipeSelect : Signal<StationRecipe, StationRecipeSelect> { }

    /// <summary>
    /// The station's recipe selection was cleared.
    /// </summary>
    public class StationRecipeReset : Signal<StationRecipeReset> { }

    /// <summary>
    /// The backpack grew by one step outside the game scene.
    /// </summary>
    public class InventoryNext : Signal<InventoryNext> { }

    /// <summary>
    /// Uid of a construction that is being placed.
    /// </summary>
    public class ConstructionCreate : Signal<string, ConstructionCreate> { }
}
