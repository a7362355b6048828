using Zenject;

namespace Save.Models
{
    /// <summary>
    /// A recipe study started (true) or ended (false).
    /// </summary>
    public class RecipeStudyInProgress : Signal<bool, RecipeStudyInProgress> { }
}
