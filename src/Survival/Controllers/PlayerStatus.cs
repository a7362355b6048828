using Save.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// The player's hunger and thirst as kept in the player's save.
    /// </summary>
    public class PlayerStatus
    {
        private readonly PlayerManager _playerManager;

        public PlayerStatus(PlayerManager playerManager)
        {
            _playerManager = playerManager;
        }

        public Status Hunger => _playerManager.GetPlayerJson().Hunger;

        public Status Thirst => _playerManager.GetPlayerJson().Thirst;
    }
}
