using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    /// <summary>
    /// What a station makes: the recipe in work, its input and output cells, and how far along it
    /// is.
    /// </summary>
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }
        Cell[] Input { get; set; }
        Cell[] Output { get; set; }
        LongEntry Progress { get; set; }
        long Estimaged { get; }
        float Percentage { get; }
        int Duration { get; }
    }
}
