using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    /// <summary>
    /// A quest panel: shown in the quests window.
    /// </summary>
    public interface IQuest : IPanel
    {
    }
}
