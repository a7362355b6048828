namespace Survival.Views.UIView
{
    /// <summary>
    /// The crafting window.
    /// </summary>
    public class UICraftingWindow : UIPanelsWindow
    {
    }
}
