using System;
using Acme.Cloud.DataService.Interfaces;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using UnityEngine.SceneManagement;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Starts the loaded game: loads the player, or creates a new one with hunger, thirst and
    /// health full, and tells the scene's managers that the game launched; when the scene unloads
    /// it fires UnloadLevel and saves.
    /// </summary>
    public class GameStart : IInitializable, IDisposable
    {
        private readonly PlayerManager _playerManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly UnloadLevel _unloadLevel;
        private readonly IDataService _dataService;
        private readonly LevelManager _levelManager;

        public GameStart(PlayerManager playerManager, StatisticsInc statisticsInc, UnloadLevel unloadLevel,
            IDataService dataService, LevelManager levelManager)
        {
            _levelManager = levelManager;
            _dataService = dataService;
            _playerManager = playerManager;
            _statisticsInc = statisticsInc;
            _unloadLevel = unloadLevel;
        }

        public void Initialize()
        {
            if (_playerManager.IsNewPlayer)
            {
                Fill(_playerManager.Create());
                _playerManager.Save();
            }
            else
            {
                _playerManager.Load();
                // A player back from the respawn window begins the game alive and full (the
                // "GameOver" scene, which shares this start, keeps the dead player); one who left
                // the game over screen without choosing a way back goes back to it.
                var player = _playerManager.GetPlayerJson();
                if (player.IsDie && SceneManager.GetActiveScene().name == "Game")
                {
                    if (player.RespawnType == RespawnType.None)
                    {
                        _levelManager.LoadScene("GameOver");
                    }
                    else
                    {
                        player.IsDie = false;
                        Fill(player);
                        _playerManager.Save();
                    }
                }
            }

            _statisticsInc.Fire("player.gameLaunch");
        }

        private static void Fill(PlayerJson player)
        {
            player.Hunger = Full();
            player.Thirst = Full();
            player.Health = Full();
        }

        private static Status Full()
        {
            var status = new Status();
            status.SetValue(status.Max);
            return status;
        }

        public void Dispose()
        {
            _unloadLevel.Fire();
            _playerManager.Save();
            _dataService.Save();
        }
    }
}
