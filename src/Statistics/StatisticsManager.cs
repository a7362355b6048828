using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;
using Statistics.Models;
using Statistics.Signals;
using Survival.Models;
using UnityEngine;

namespace Statistics
{
    /// <summary>
    /// Keeps the statistics of the current game (in the game save, so a new game starts them again)
    /// and of all games (in the player prefs). Every added value goes to both; keys being listened to
    /// raise StatisticEvent, and every change raises StatisticsHappened.
    /// </summary>
    public class StatisticsManager
    {
        private const string GlobalKey = "Statistics.Global";

        private readonly IDataService _dataService;
        private readonly StatisticEvent _onEvent;
        private readonly StatisticsHappened _happened;
        private readonly string _localKey;
        private readonly Dictionary<string, StatisticEntry> _local;
        private readonly Dictionary<string, StatisticEntry> _global;
        private readonly Dictionary<string, int> _listened = new Dictionary<string, int>();

        public StatisticsManager(IDataService dataService, StatisticsAdd add, StatisticsInc inc,
            StatisticEvent onEvent, StatisticsHappened happened)
        {
            _dataService = dataService;
            _onEvent = onEvent;
            _happened = happened;
            _localKey = SettingsPrefs.GetKey("Statistics");

            _local = _dataService.GetObject<Dictionary<string, StatisticEntry>>(_localKey)
                     ?? new Dictionary<string, StatisticEntry>();
            _global = JsonConvert.DeserializeObject<Dictionary<string, StatisticEntry>>(PlayerPrefs.GetString(GlobalKey, "{}"))
                      ?? new Dictionary<string, StatisticEntry>();

            add.Listen(OnAdd);
            inc.Listen(OnInc);
        }

        /// <summary>
        /// The total of the current game, 0 when the statistic never happened.
        /// </summary>
        public int Get(string key)
        {
            return _local.TryGetValue(key, out var entry) ? entry.Total : 0;
        }

        /// <summary>
        /// The entry of the current game, or null when the statistic never happened in it.
        /// </summary>
        public StatisticEntry GetEntry(string key)
        {
            return _local.TryGetValue(key, out var entry) ? entry : null;
        }

        /// <summary>
        /// The entry of the current game; an empty one when the statistic never happened in it.
        /// </summary>
        public StatisticEntry GetLocalEntry(string key)
        {
            return _local.TryGetValue(key, out var entry) ? entry : new StatisticEntry();
        }

        /// <summary>
        /// The entry of all games, or null when the statistic never happened.
        /// </summary>
        public StatisticEntry GetGlobalEntry(string key)
        {
            return _global.TryGetValue(key, out var entry) ? entry : null;
        }

        public void Listen(string key)
        {
            _listened.TryGetValue(key, out var count);
            _listened[key] = count + 1;
        }

        public void Unlisten(string key)
        {
            if (!_listened.TryGetValue(key, out var count))
            {
                return;
            }

            if (count > 1)
            {
                _listened[key] = count - 1;
            }
            else
            {
                _listened.Remove(key);
            }
        }

        private void OnInc(string key)
        {
            OnAdd(key, 1);
        }

        private void OnAdd(string key, double value)
        {
            var local = Add(_local, key, value);
            Add(_global, key, value);

            _dataService.SetObject(_localKey, _local);
            PlayerPrefs.SetString(GlobalKey, JsonConvert.SerializeObject(_global));

            if (_listened.ContainsKey(key))
            {
                _onEvent.Fire(key, local);
            }

            _happened.Fire(key, local.Total);
        }

        private static StatisticEntry Add(Dictionary<string, StatisticEntry> entries, string key, double value)
        {
            if (!entries.TryGetValue(key, out var entry))
            {
                entry = new StatisticEntry();
                entries.Add(key, entry);
            }

            entry.Add(value);
            return entry;
        }
    }
}
