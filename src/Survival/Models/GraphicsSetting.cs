namespace Survival.Models
{
    /// <summary>
    /// Graphics options the builder is given.
    /// </summary>
    public class GraphicsSetting
    {
    }
}
