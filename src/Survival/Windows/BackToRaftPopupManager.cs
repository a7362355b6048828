/*
 * Confirms leaving an island with a YesNoPopup and remembers the last island reported by
 * PlayerOnIsland. On yes, it closes itself, moves the player to the origin and fires
 * PlayerOnIsland with false and that island. No just closes it.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Quests.Signals;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// Asks whether to leave the island; yes puts the player back on the raft.
    /// </summary>
    public class BackToRaftPopupManager : AbstractWindowManager, IPopUp
    {
        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly MovementController _movement;
        private readonly PlayerOnIsland _playerOnIsland;

        private Index _island;

        public BackToRaftPopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization,
            MovementController movement, PlayerOnIsland playerOnIsland) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _movement = movement;
            _playerOnIsland = playerOnIsland;
            // Subscribed at construction rather than in Listen, so the island is tracked even
            // while the popup is closed.
            _playerOnIsland.Listen(OnPlayerOnIsland);
        }

        public override void Show()
        {
            _view.Refresh(_localization.Get("Popups.BackToRaft", "Description"),
                _localization.Get("Popups.BackToRaft", "Header"));
            _view.SetGrayButtons(false);
            _view.SetNoGreen(false);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        private void OnPlayerOnIsland(bool onIsland, Index island)
        {
            // Stored whatever the flag is; until the first signal, _island holds its default
            // value.
            _island = island;
        }

        private void OnYes()
        {
            // The popup is closed first; the player is moved before the leave signal fires, so
            // that signal's listeners see the new position.
            _onBack.Fire();
            _movement.SetPosition(Vector3.zero);
            _playerOnIsland.Fire(false, _island);
        }

        private void OnNo()
        {
            _onBack.Fire();
        }
    }
}
