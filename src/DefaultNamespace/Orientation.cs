namespace DefaultNamespace
{
    /// <summary>
    /// The side an Arrow points from.
    /// </summary>
    public enum Orientation
    {
        Up,
        Down,
        Left,
        Right
    }
}
