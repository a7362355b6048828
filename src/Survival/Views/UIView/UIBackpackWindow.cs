namespace Survival.Views.UIView
{
    /// <summary>
    /// The backpack window.
    /// </summary>
    public class UIBackpackWindow : UIPanelsWindow
    {
    }
}
