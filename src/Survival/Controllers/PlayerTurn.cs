using Survival.Signals;
using Survival.Views;

namespace Survival.Controllers
{
    /// <summary>
    /// Turns the player's view to the point the game points it at (a free building spot, a station
    /// just placed).
    /// </summary>
    public class PlayerTurn
    {
        public PlayerTurn(PlayerLookAt playerLookAt, Movement movement)
        {
            playerLookAt.Listen((target, time) => movement.LookAt(target));
        }
    }
}
