using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    /// <summary>
    /// A bank panel: shown in the bank window.
    /// </summary>
    public interface IBank : IPanel
    {
    }
}
