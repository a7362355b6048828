using Survival.Islands.Data;
using Zenject;

namespace Quests.Signals
{
    /// <summary>
    /// The player landed on (true) or left (false) the island with this index.
    /// </summary>
    public class PlayerOnIsland : Signal<bool, Index, PlayerOnIsland> { }

    /// <summary>
    /// A shark attack began (true) or ended (false).
    /// </summary>
    public class SharkAttacked : Signal<bool, SharkAttacked> { }

    /// <summary>
    /// Spends one special item (e.g. "Dublon") by uid.
    /// </summary>
    public class RemoveSpecialItem : Signal<string, RemoveSpecialItem> { }
}
