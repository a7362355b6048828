using Zenject;

namespace Things.Models
{
    /// <summary>
    /// Puts the things that did not fit into the backpack once the player made room.
    /// </summary>
    public class AddBufferedItem : Signal<AddBufferedItem> { }

    /// <summary>
    /// Adds a thing (uid, amount) to the player without the on-screen message.
    /// </summary>
    public class AddItemInsensibly : Signal<string, int, AddItemInsensibly> { }

    /// <summary>
    /// Tells the screen that an amount of a thing reached the player.
    /// </summary>
    public class AddItemMessage : Signal<ThingType, int, AddItemMessage> { }

    /// <summary>
    /// Takes an amount of a thing (uid, amount) from the player.
    /// </summary>
    public class RemoveItem : Signal<string, int, RemoveItem> { }

    /// <summary>
    /// A recipe was chosen in the recipes list.
    /// </summary>
    public class RecipeSelect : Signal<Recipe, RecipeSelect> { }
}
