using Containers.Models;
using Survival.Controllers;
using Things.Models;

namespace Things.Enums
{
    /// <summary>
    /// Eats or drinks things: a thing that feeds or quenches is consumable, and consuming one raises
    /// the player's hunger and thirst by its values and takes it from its cell.
    /// </summary>
    public class Consumator
    {
        private readonly PlayerStatus _playerStatus;

        public Consumator(PlayerStatus playerStatus)
        {
            _playerStatus = playerStatus;
        }

        public bool Consumable(Item item)
        {
            return item != null && (item.OnConsume.Hunger > 0 || item.OnConsume.Thirst > 0);
        }

        public void Consume(Cell cell)
        {
            _playerStatus.Hunger.Change(cell.Thing.OnConsume.Hunger);
            _playerStatus.Thirst.Change(cell.Thing.OnConsume.Thirst);
            cell.Quantity--;
            if (cell.Quantity <= 0)
            {
                cell.Reset();
            }
        }
    }
}
