using Zenject;

namespace Statistics.Models
{
    /// <summary>
    /// A listened statistic changed: its key and its entry of the current game.
    /// </summary>
    public class StatisticEvent : Signal<string, StatisticEntry, StatisticEvent> { }
}
