namespace Things.Enums
{
    /// <summary>
    /// The class of a thing, which decides how the game treats it.
    /// </summary>
    public enum ThingClass
    {
        Resource,
        Food,
        Water,
        Tools,
        Build,
        Region
    }
}
