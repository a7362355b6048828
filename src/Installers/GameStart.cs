using System;
using Acme.Cloud.DataService.Interfaces;
using LoadLevelManager.Signals;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Starts the loaded game: loads the player, or creates a new one, and tells the scene's
    /// managers that the game launched; when the scene unloads it fires UnloadLevel and saves.
    /// </summary>
    public class GameStart : IInitializable, IDisposable
    {
        private readonly PlayerManager _playerManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly UnloadLevel _unloadLevel;
        private readonly IDataService _dataService;

        public GameStart(PlayerManager playerManager, StatisticsInc statisticsInc, UnloadLevel unloadLevel,
            IDataService dataService)
        {
            _dataService = dataService;
            _playerManager = playerManager;
            _statisticsInc = statisticsInc;
            _unloadLevel = unloadLevel;
        }

        public void Initialize()
        {
            if (_playerManager.IsNewPlayer)
            {
                var player = _playerManager.Create();
                // Unity's serializer never leaves a saved status null: a new player starts with
                // the default (empty) hunger, thirst and health.
                player.Hunger = new Status();
                player.Thirst = new Status();
                player.Health = new Status();
                _playerManager.Save();
            }
            else
            {
                _playerManager.Load();
            }

            _statisticsInc.Fire("player.gameLaunch");
        }

        public void Dispose()
        {
            _unloadLevel.Fire();
            _playerManager.Save();
            _dataService.Save();
        }
    }
}
