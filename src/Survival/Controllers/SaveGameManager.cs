using Save.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Gives the HUD the player's save to read and change.
    /// </summary>
    public class SaveGameManager
    {
        private readonly PlayerManager _playerManager;

        public SaveGameManager(PlayerManager playerManager)
        {
            _playerManager = playerManager;
        }

        public PlayerJson GetPlayer()
        {
            return _playerManager.GetPlayerJson();
        }
    }
}
