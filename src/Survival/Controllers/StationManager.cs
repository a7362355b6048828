/*
 * InitializeStation builds each station instance once from its kind's settings and stores it by
 * uid in _instances, while _uids remembers the uid each component last had so Replace can move the
 * instance when that uid changes. The save holds two parallel arrays, UidEntries and Entries,
 * where UidEntries[i] names the station owning Entries[i]; LoadData reads or appends a station's
 * slice and Replace renames it. CollectorController reaches instances through FindInstance,
 * OnOpenStation sets Current before opening a window, and GetStationTimes scans every instance's
 * saved numbers for running slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using Manufactures;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Keeps an instance for every placed station: its storages, recipes, upgrades and saved
    /// numbers. The numbers live in the player's save (UidEntries names the station of each of
    /// Entries), so a rebuilt station finds its slots, timers and level again. Current is the
    /// station the player opened last; a station with production slots opens in its window, the
    /// lottery box in the lottery window and a station with storage alone (a chest, or a net or rain
    /// catcher with only its output) as a chest beside the backpack.
    /// </summary>
    public class StationManager
    {
        private readonly Settings _settings;
        private readonly ContainersFactory _containers;
        private readonly PlayerManager _playerManager;
        private readonly Items _items;
        private readonly AnalyticsManager _analytics;
        private readonly OpenSignal<StationWindowManager, string> _window;
        private readonly OpenSignal<BackpackManager, string> _chest;
        private readonly OpenSignal<LotteryBoxWindowManager> _lottery;

        /// <summary>
        /// One instance per uid, so components sharing a uid share an instance.
        /// </summary>
        private readonly Dictionary<string, StationInstance> _instances = new Dictionary<string, StationInstance>();
        /// <summary>
        /// The uid each component had when last initialized or replaced; Replace compares it with
        /// the component's current Uid to detect a move.
        /// </summary>
        private readonly Dictionary<UIStationComponent, string> _uids = new Dictionary<UIStationComponent, string>();

        public StationManager(Settings settings, ContainersFactory containers, PlayerManager playerManager, Items items,
            AnalyticsManager analytics, OpenStation openStation, WindowsController windows)
        {
            _settings = settings;
            _containers = containers;
            _playerManager = playerManager;
            _items = items;
            _analytics = analytics;
            _window = windows.Window<StationWindowManager, string>();
            _chest = windows.Window<BackpackManager, string>();
            _lottery = windows.Window<LotteryBoxWindowManager>();
            openStation.Listen(OnOpenStation);
        }

        public StationInstance Current { get; private set; }

        public void InitializeStation(UIStationComponent component)
        {
            // The uid is recorded even when the instance already exists, so a component
            // re-initialized under a known uid can still be tracked by Replace.
            _uids[component] = component.Uid;
            // A known uid keeps its instance, so initializing it again does not reset its storages
            // or data.
            if (_instances.ContainsKey(component.Uid))
                return;

            // Settings.Get uses First, so an unknown kind throws here.
            var station = _settings.Get(component.Station);
            var instance = new StationInstance
            {
                Name = station.Name,
                Costs = station.Costs,
                Upgrades = station.Upgrades,
                Recipes = station.Recipes.Select(CreateRecipe).ToList(),
                StorageInput = CreateStorage(component.Uid + ".Input", station.InputSize),
                StorageOutput = CreateStorage(component.Uid + ".Output", station.OutputSize),
                Data = LoadData(component.Uid, station.Data)
            };
            // The manufacture is created after the instance because it takes the instance's
            // storage cells and Data.
            instance.Manufacture = CreateManufacture(component.Uid, station.Collector, instance);
            _instances[component.Uid] = instance;
        }

        /// <summary>
        /// A moved station gets a new uid; its instance and saved numbers follow it.
        /// </summary>
        public void Replace(UIStationComponent component)
        {
            // Nothing happens for a component never initialized, one whose uid did not change, or
            // one whose old uid has no instance.
            if (!_uids.TryGetValue(component, out var oldUid) || oldUid == component.Uid ||
                !_instances.TryGetValue(oldUid, out var instance))
                return;

            _instances.Remove(oldUid);
            // If the new uid already had an instance, the moved one overwrites it.
            _instances[component.Uid] = instance;
            _uids[component] = component.Uid;

            var player = _playerManager.GetPlayerJson();
            if (player == null || player.UidEntries == null)
                return;
            // Entries are renamed in place, keeping Entries aligned with UidEntries so LoadData
            // finds them under the new uid.
            for (var i = 0; i < player.UidEntries.Length; i++)
            {
                if (player.UidEntries[i] == oldUid)
                    player.UidEntries[i] = component.Uid;
            }
        }

        public StationInstance FindInstance(string uid)
        {
            return _instances.TryGetValue(uid, out var instance) ? instance : null;
        }

        /// <summary>
        /// The first placed station of the given kind, e.g. the "WaterStorage" that holds the
        /// player's water.
        /// </summary>
        public StationInstance FindStatusStorage(string name)
        {
            // When several stations share the name, the one returned depends on the dictionary's
            // enumeration order.
            return _instances.Values.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// For every station with cooking slots: the seconds until its last slot is done and the
        /// item that slot makes.
        /// </summary>
        public List<StationTime> GetStationTimes()
        {
            var times = new List<StationTime>();
            // Timestamps and durations in Data are compared in ticks, the same unit as
            // DateTime.Ticks.
            var now = DateTime.Now.Ticks;
            foreach (var instance in _instances.Values)
            {
                // Slots are matched by position: the i-th key containing "Cell" pairs with the
                // i-th "Timestamp" and "Duration" keys, so Data must list them in the same order;
                // the loop stops at the shortest of the three.
                var conditions = instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
                var timestamps = instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
                var durations = instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
                StationTime longest = null;
                for (var i = 0; i < conditions.Length && i < timestamps.Length && i < durations.Length; i++)
                {
                    if (conditions[i].Value != 2)
                        continue;
                    // Example: a duration of 6,000,000,000 ticks (600 s) started 1,000,000,000
                    // ticks (100 s) ago gives (6e9 - 1e9) / 1e7 = 500 seconds. Integer division
                    // truncates, so under one second left gives 0 and is skipped.
                    var seconds = (durations[i].Value - (now - timestamps[i].Value)) / TimeSpan.TicksPerSecond;
                    // Finished slots and slots not longer than the current longest are skipped, so
                    // each station adds at most one entry, its longest remaining slot.
                    if (seconds <= 0 || (longest != null && longest.Time >= seconds))
                        continue;
                    // The output cell with the slot's index names the item; a slot index past the
                    // output cells gives a null Receipt.
                    var cell = i < instance.StorageOutput.Cells.Length ? instance.StorageOutput.Cells[i] : null;
                    longest = new StationTime
                    {
                        StationName = instance.Name,
                        Time = seconds,
                        Receipt = cell != null && cell.Thing != null ? cell.Thing.Uid.Uid : null
                    };
                }

                if (longest != null)
                    times.Add(longest);
            }

            return times;
        }

        private void OnOpenStation(UIStationComponent component)
        {
            Current = FindInstance(component.Uid);
            if (Current == null)
                return;
            // The checks run in order: any "Cell" key wins over the lottery name, and a station
            // with no cells and no storage opens nothing, though Current is still set.
            if (Current.Data.Any(d => d.Key.Contains("Cell")))
                _window.Fire(string.Empty);
            else if (Current.Name == "LotteryBox")
                _lottery.Fire();
            else if (Current.StorageInput.Cells.Length > 0 || Current.StorageOutput.Cells.Length > 0)
                _chest.Fire("ChestExtendable");
        }

        private StationRecipe CreateRecipe(StationRecipe recipe)
        {
            // Recipes and ingredients are rebuilt as new objects, so resolving Item from Items
            // leaves the settings asset's ingredients untouched.
            return new StationRecipe
            {
                Consume = recipe.Consume.Select(CreateIngredient).ToArray(),
                Result = recipe.Result.Select(CreateIngredient).ToArray(),
                Duration = recipe.Duration,
                SpeedUpTime = recipe.SpeedUpTime
            };
        }

        private Ingredient CreateIngredient(Ingredient ingredient)
        {
            return new Ingredient
            {
                Thing = ingredient.Thing,
                Amount = ingredient.Amount,
                Item = _items.Get(ingredient.Thing)
            };
        }

        private Containers.IStorage CreateStorage(string uid, int size)
        {
            return _containers.Stack(new Storage.Settings {Uid = uid, Size = size, Resizable = true}).Storage;
        }

        private IManufacture CreateManufacture(string uid, bool collector, StationInstance instance)
        {
            // The kind's Collector flag picks the manufacture type; either one works directly on
            // the storages' cell arrays as Input and Output.
            IManufacture manufacture = collector
                ? (IManufacture) new Collector(uid, _analytics)
                : new Fabric(uid, _analytics);
            manufacture.Input = instance.StorageInput.Cells;
            manufacture.Output = instance.StorageOutput.Cells;
            // The "Progress" entry of Data is used by reference when present, so progress changes
            // reach the saved entry; otherwise a new entry is made that is in neither Data nor the
            // save.
            manufacture.Progress = instance.Data.FirstOrDefault(d => d.Key == "Progress") ??
                                   new LongEntry {Key = "Progress"};
            return manufacture;
        }

        /// <summary>
        /// The station's saved numbers, or a fresh copy of its defaults that is added to the save.
        /// </summary>
        private List<LongEntry> LoadData(string uid, List<LongEntry> defaults)
        {
            var player = _playerManager.GetPlayerJson();
            if (player != null && player.UidEntries != null && player.Entries != null)
            {
                // The indexed Where keeps entries whose parallel UidEntries slot names this uid;
                // entries past the end of UidEntries are ignored.
                var saved = player.Entries.Where((e, i) => i < player.UidEntries.Length && player.UidEntries[i] == uid)
                    .ToList();
                // Any saved entry wins, so a saved station never picks up default keys it lacks.
                if (saved.Count > 0)
                    return saved;
            }

            // Defaults are copied so stations of one kind share no LongEntry objects with the
            // settings or with each other.
            var data = defaults.Select(d => new LongEntry {Key = d.Key, Value = d.Value}).ToList();
            if (player != null)
            {
                // One uid is appended per entry to keep both arrays the same length and aligned;
                // three defaults add the uid three times. The appended entries are the very
                // objects returned, so later changes show in the save.
                player.UidEntries = (player.UidEntries ?? new string[0]).Concat(data.Select(d => uid)).ToArray();
                player.Entries = (player.Entries ?? new LongEntry[0]).Concat(data).ToArray();
            }

            return data;
        }

        public class StationTime
        {
            public string StationName;
            /// <summary>
            /// Whole seconds left, truncated.
            /// </summary>
            public long Time;
            /// <summary>
            /// Uid of the item in the slot's output cell, or null.
            /// </summary>
            public string Receipt;
        }

        /// <summary>
        /// The kinds of station (asset "StationsSettings"): sizes, recipes, slot prices, upgrades and
        /// the numbers a new station starts with.
        /// </summary>
        public class Settings : ScriptableObject
        {
            [SerializeField]
            private List<Station> _stations = new List<Station>();

            public Station Get(string name)
            {
                // Throws when no station has that name.
                return _stations.First(s => s.Name == name);
            }

            [Serializable]
            public class Station
            {
                public string Name;
                public bool Collector;
                public int InputSize;
                public int OutputSize;
                public int[] Costs = new int[0];
                public List<StationRecipe> Recipes = new List<StationRecipe>();
                public StationInstance.Upgrade[] Upgrades = new StationInstance.Upgrade[0];
                public List<LongEntry> Data = new List<LongEntry>();
            }
        }
    }
}
