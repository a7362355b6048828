using Zenject;

namespace Quests.Signals
{
    /// <summary>
    /// Asks the pointer on screen to lead the player to the nearest interaction object of the
    /// current quest.
    /// </summary>
    public class Navigator : Signal<Navigator>
    {
        public void ShowNearInteractionObject()
        {
            Fire();
        }
    }
}
