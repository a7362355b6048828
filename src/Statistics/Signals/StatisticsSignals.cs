using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Adds a value to a statistic (key, value).
    /// </summary>
    public class StatisticsAdd : Signal<string, double, StatisticsAdd> { }

    /// <summary>
    /// Adds one to a statistic.
    /// </summary>
    public class StatisticsInc : Signal<string, StatisticsInc> { }

    /// <summary>
    /// A statistic changed: its key and its total in the current game.
    /// </summary>
    public class StatisticsHappened : Signal<string, int, StatisticsHappened> { }
}
