using Zenject;

namespace Setting.Models
{
    /// <summary>
    /// The building being placed was dropped.
    /// </summary>
    public class ResetBuilding : Signal<ResetBuilding> { }
}
