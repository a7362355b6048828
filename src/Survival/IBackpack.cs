using Acme.Gui.Interfaces;

namespace Survival
{
    /// <summary>
    /// A backpack panel: shown in the backpack window when the window is opened with its Uid.
    /// </summary>
    public interface IBackpack : IPanel
    {
    }
}
