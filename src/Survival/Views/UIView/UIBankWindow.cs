namespace Survival.Views.UIView
{
    /// <summary>
    /// The bank window.
    /// </summary>
    public class UIBankWindow : UIPanelsWindow
    {
    }
}
