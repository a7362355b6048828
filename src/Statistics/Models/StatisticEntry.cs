using System.Collections.Generic;
using Quests.Enums;

namespace Statistics.Models
{
    /// <summary>
    /// The figures of one statistic: the running total of every value added and the last value added.
    /// </summary>
    public class StatisticEntry : Dictionary<ValueKeyEnum, double>
    {
        public StatisticEntry()
        {
            this[ValueKeyEnum.Total] = 0;
            this[ValueKeyEnum.Last] = 0;
        }

        public int Total => (int) this[ValueKeyEnum.Total];

        public void Add(double value)
        {
            this[ValueKeyEnum.Total] += value;
            this[ValueKeyEnum.Last] = value;
        }
    }
}
