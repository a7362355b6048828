namespace Survival.Views.UIView
{
    /// <summary>
    /// The window of a station with production slots.
    /// </summary>
    public class UIStationWindow : UIPanelsWindow
    {
    }
}
