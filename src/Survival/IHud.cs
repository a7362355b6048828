using Acme.Gui.Interfaces;

namespace Survival
{
    /// <summary>
    /// A panel of the game HUD, attached under the HUD controller while the game screen shows.
    /// </summary>
    public interface IHud : IPanel
    {
    }
}
