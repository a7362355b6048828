namespace Survival
{
    /// <summary>
    /// A place on the map, bound in the container under its id.
    /// </summary>
    public interface ILocation
    {
    }
}
