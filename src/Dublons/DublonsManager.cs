using System;
using Dublons.Signals;
using Survival.Controllers;

namespace Dublons
{
    /// <summary>
    /// Keeps the player's coins: adds and takes them on the coin signals, refuses to take more than the
    /// player has, and saves the player after every change.
    /// </summary>
    public class DublonsManager
    {
        private readonly PlayerManager _playerManager;

        public DublonsManager(PlayerManager playerManager, DublonSignals signals)
        {
            _playerManager = playerManager;
            signals.DublonAdd.Listen(OnAdd);
            signals.DublonSubtract.Listen(OnSubtract);
            signals.DublonDelayedSubtract.Listen(OnDelayedSubtract);
        }

        private void OnAdd(int amount, string placement)
        {
            _playerManager.GetPlayerJson().Dublon += amount;
            _playerManager.Save();
        }

        private void OnSubtract(int amount, Action onEnough, Action onNotEnough, string placement)
        {
            var player = _playerManager.GetPlayerJson();
            if (player.Dublon < amount)
            {
                onNotEnough?.Invoke();
                return;
            }

            player.Dublon -= amount;
            _playerManager.Save();
            onEnough?.Invoke();
        }

        /// <summary>
        /// The coins are checked now and taken when the handed action runs, checked again then.
        /// </summary>
        private void OnDelayedSubtract(int amount, Action<Action> onEnough, Action onDone, string placement)
        {
            if (_playerManager.GetPlayerJson().Dublon < amount)
            {
                return;
            }

            onEnough(() => OnSubtract(amount, onDone, null, placement));
        }
    }
}
