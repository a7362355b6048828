/*
 * Owns the saved player record. It reads the record under SAVE_KEY at construction, lets
 * containers load from it and write into it, and writes it back through the data service on Save.
 * It also seeds starting recipes on a new record, or on a saved one that has none. Most members
 * expect a record, which stays null until a save is found, Load reads one, Create runs or SaveData
 * is given one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Save.Models;
using Things.Models;
using UnityEngine;
using Random = System.Random;

namespace Survival.Controllers
{
    public class PlayerManager
    {
        public static string SAVE_KEY;

        private readonly IDataService _dataService;
        private readonly ContainersFactory _container;
        private readonly Items _items;

        private PlayerJson _player;

        private string _isGameUpdate;

        /// <summary>
        /// True when there is no record, or when the player died and chose to respawn into a new
        /// game.
        /// </summary>
        public bool IsNewPlayer => _player == null || (_player.IsDie && _player.RespawnType == RespawnType.NewGame);

        public string IsGameUpdate 
        { 
            get => _isGameUpdate; 
            set => _isGameUpdate = value; 
        }

        public string OldVersion;

        public PlayerManager(
            IDataService dataService,
            Items items,
            
            ContainersFactory container)
        {
            _dataService = dataService;
            _container = container;
            _items = items;
            SAVE_KEY = Survival.Models.SettingsPrefs.GetKey("Player");

            Initialize();
        }

        private void Initialize()
        {
            _player = _dataService.GetObject<PlayerJson>(SAVE_KEY);
            
            if (_player != null)
            {
                _container.Load(_player);
                
                if (_player.RecipeUids == null || _player.RecipeUids.Count == 0)
                    SetStartRecipes();
            }
            
        }

        /// <summary>
        /// Replaces the record from storage without reloading containers.
        /// </summary>
        public void Load()
        {
            _player = LoadData();
        }

        public PlayerJson LoadData()
        {
            return _dataService.GetObject<PlayerJson>(SAVE_KEY);
        }

        /// <summary>
        /// Containers write their state into the record first, so the saved object includes them.
        /// </summary>
        public void Save()
        {
            _container.Save(_player);
            SaveData();
        }

        /// <summary>
        /// A non-null argument replaces the held record before writing; null writes the current
        /// record.
        /// </summary>
        public void SaveData(PlayerJson playerJson = null)
        {
            if (playerJson != null)
            {
                _player = playerJson;
            }
            
            _dataService.SetObject(SAVE_KEY, _player);
        }

        public void RemoveAllContainers()
        {
            _player.Containers = new List<Containers.Models.StorageJson>();
            _player.Entries = null;
            _container.RemoveAllContainers();
        }

        public PlayerJson GetPlayerJson()
        {
            return _player;
        }

        /// <summary>
        /// Builds a fresh record with start recipes but does not store it; Save or SaveData must
        /// follow.
        /// </summary>
        public PlayerJson Create()
        {
            _player = new PlayerJson();
            SetStartRecipes();
            return _player;
        }

        private void SetStartRecipes()
        {
            ClearRecipes();

            // Starting recipes need no research time and a level at most one above the player's.
            // At Level 0, recipes of levels 0 and 1 qualify.
            var startRecipes = _items.Recipes.Where(r => r.Time == 0 && (_player.Level + 1) >= r.Level)
                .Select(r => r.Uid)
                .ToArray();
            AddRecipes(startRecipes);
        }

        private void ClearRecipes()
        {
            _player.RecipeUids = new List<string>();
            _player.RecipeTimers = new List<long>();
        }

        private void AddRecipes(params string[] uids)
        {
            foreach (var uid in uids)
            {
                _player.RecipeUids.Add(uid);
                _player.RecipeTimers.Add(DateTime.Now.Ticks);
            }
        }
    }
}
