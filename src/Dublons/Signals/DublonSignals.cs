using System;
using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// Gives the player coins (amount, placement).
    /// </summary>
    public class DublonAdd : Signal<int, string, DublonAdd> { }

    /// <summary>
    /// Takes coins from the player and runs onEnough, or runs onNotEnough when the player has too few.
    /// </summary>
    public class DublonSubtract : Signal<int, Action, Action, string, DublonSubtract>
    {
        public new void Fire(int amount, Action onEnough, Action onNotEnough = null, string placement = null)
        {
            base.Fire(amount, onEnough, onNotEnough, placement);
        }
    }

    /// <summary>
    /// When the player has the coins, hands onEnough the action that takes them and then runs onDone,
    /// so the caller decides when the purchase goes through.
    /// </summary>
    public class DublonDelayedSubtract : Signal<int, Action<Action>, Action, string, DublonDelayedSubtract> { }

    /// <summary>
    /// Groups the coin signals.
    /// </summary>
    public class DublonSignals
    {
        public readonly DublonAdd DublonAdd;
        public readonly DublonSubtract DublonSubtract;
        public readonly DublonDelayedSubtract DublonDelayedSubtract;

        public DublonSignals(DublonAdd dublonAdd, DublonSubtract dublonSubtract,
            DublonDelayedSubtract dublonDelayedSubtract)
        {
            DublonAdd = dublonAdd;
            DublonSubtract = dublonSubtract;
            DublonDelayedSubtract = dublonDelayedSubtract;
        }
    }
}
