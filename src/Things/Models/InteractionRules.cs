namespace Things.Models
{
    /// <summary>
    /// Whether an interaction object gives its items to the player or takes them.
    /// </summary>
    public enum InteractionRules
    {
        Give,
        Take
    }
}
