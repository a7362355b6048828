using Acme.Gui.Signals;
using LoadLevelManager;
using Save.Models;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// The player's hunger, thirst and health as kept in the player's save. Hunger and thirst lose
    /// a point every so many seconds of play; an empty one hurts instead, and empty health is death.
    /// The seconds of play are recorded, a whole second at a time, as the "player.gameTime" statistic.
    /// </summary>
    public class PlayerStatus : IInitializable, IStepable
    {
        private readonly PlayerManager _playerManager;
        private readonly StatusesSettings _settings;
        private readonly Damage _damage;
        private readonly Pause _pause;
        private readonly LevelManager _levelManager;
        private readonly StatisticsAdd _statisticsAdd;
        private bool _isPause;
        private float _playTime;

        public PlayerStatus(PlayerManager playerManager, StatusesSettings settings, Damage damage, Pause pause,
            LevelManager levelManager, StatisticsAdd statisticsAdd)
        {
            _playerManager = playerManager;
            _settings = settings;
            _damage = damage;
            _pause = pause;
            _levelManager = levelManager;
            _statisticsAdd = statisticsAdd;
        }

        public Status Hunger => _playerManager.GetPlayerJson().Hunger;

        public Status Thirst => _playerManager.GetPlayerJson().Thirst;

        public Status Health => _playerManager.GetPlayerJson().Health;

        /// <summary>
        /// Paused with the game, and while the player is dead (the "GameOver" scene).
        /// </summary>
        public bool IsPaused => _isPause || _playerManager.GetPlayerJson().IsDie;

        public void Initialize()
        {
            _pause.Listen(OnPause);
        }

        private void OnPause(bool pause)
        {
            _isPause = pause;
        }

        public void Step()
        {
            _playTime += Time.deltaTime;
            if (_playTime >= 1)
            {
                var seconds = (int)_playTime;
                _playTime -= seconds;
                _statisticsAdd.Fire("player.gameTime", seconds);
            }

            Step(Hunger, "Hunger", _settings.HungerSeconds);
            Step(Thirst, "Thirst", _settings.ThirstSeconds);
        }

        private void Step(Status status, string cause, float seconds)
        {
            status.Timer += Time.deltaTime;
            if (status.Timer < seconds)
            {
                return;
            }

            status.Timer -= seconds;
            if (status.Value > 0)
            {
                status.Change(-1);
                return;
            }

            _damage.Fire(cause, _settings.Damage);
            Health.Change(-_settings.Damage);
            if (Health.Value > 0)
            {
                return;
            }

            var player = _playerManager.GetPlayerJson();
            player.IsDie = true;
            player.Death = cause;
            player.RespawnType = RespawnType.None;
            _playerManager.Save();
            _levelManager.LoadScene("GameOver");
        }
    }
}
