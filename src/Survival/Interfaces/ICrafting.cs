using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    /// <summary>
    /// A crafting panel: shown in the crafting window or in a station's window.
    /// </summary>
    public interface ICrafting : IPanel
    {
    }
}
