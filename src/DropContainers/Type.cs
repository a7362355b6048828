namespace DropContainers
{
    /// <summary>
    /// The chest kinds an island is given, in the order they take its drop places.
    /// </summary>
    public enum Type
    {
        Main,
        Open,
        Close2,
        Close
    }
}
