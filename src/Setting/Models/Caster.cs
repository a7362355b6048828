namespace Setting.Models
{
    /// <summary>
    /// Casts the rays of the boat activity.
    /// </summary>
    public class Caster
    {
    }
}
