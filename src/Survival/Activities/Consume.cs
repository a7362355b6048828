/*
 * Eats or uses the selected item. IsActual records whether the item is consumable while the game
 * is not paused, Check returns that stored result, and Act hands the selection to the consumator
 * and then fires the container's Storage signal.
 */
using Containers.Controllers;
using Survival.Models;
using Survival.Windows;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    public class Consume : IActivity
    {
        readonly StackContainer _container;
        readonly Consumator _consumator;
        bool _isCheck = false;
        public Consume(StackContainer container, Consumator consumator)
        {
            _container = container;
            _consumator = consumator;
        }

        public string Icon => "function_icon_07";
        public int Priority => 0;
        public bool IsActual(ScreenState state)
        {
            // Any state except Pause qualifies, not only the game screen.
            _isCheck = state != ScreenState.Pause && _container.Selected() != null && _consumator.Consumable(_container.Selected().Thing);

            return  _isCheck;
        }

        public void Act()
        {
            // Relies on IsActual having found a consumable selection; the selection is read again
            // here.
            _consumator.Consume(_container.Selected());
            _container.Storage.Fire();
        }

        public bool Check()
        {
            return _isCheck;
        }
    }
}
