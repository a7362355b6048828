/*
 * Shows a yes/no confirmation for starting a new game; no goes back, and yes wipes progress and
 * reloads the "Game" scene. On yes, the player record is marked dead with a NewGame respawn, its
 * containers and saved items are dropped, and it is saved. After that an analytics event is sent,
 * and the builder, quests and data service are cleared before the scene loads.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Controllers;
using Quests;
using Save.Models;
using Survival.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using Things.Models;
using Other;

namespace Survival.Windows
{
    public class NewGameManager : AbstractWindowManager
    {
        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly IDataService _dataService;
        private readonly Builder _builder;
        private readonly QuestsNewManager _questNewManager;
        private readonly Loading _loading;

        public NewGameManager(YesNoPopup view, OnBack onBack, LocalizationManager localization,
            PlayerManager playerManager, AnalyticsManager analytics, IDataService dataService, Builder builder,
            QuestsNewManager questNewManager, Loading loading) : base(
            view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _playerManager = playerManager;
            _analytics = analytics;
            _dataService = dataService;
            _builder = builder;
            _questNewManager = questNewManager;
            _loading = loading;
        }

        public override void Listen()
        {
            var header = _localization.Get("Popups.Alert.Attention");
            var description = _localization.Get("Popups.NewGame");
            _view.Listen(OnNewGame, OnClose);
            _view.Refresh(description, header);
            // Both calls style the buttons; the view decides what the flags change.
            _view.SetGrayButtons(true);
            _view.SetNoGreen(true);
        }

        private void OnNewGame()
        {
            // The player record is edited in place and persisted by Save, so any change made after
            // Save would not be written.
            var player = _playerManager.GetPlayerJson();
            player.RespawnType = RespawnType.NewGame;
            _playerManager.RemoveAllContainers();
            player.IsDie = true;
            player.SavedItems = new List<Ingredient>();
            _playerManager.Save();
            var param = new Dictionary<string, object>
            {
                {"type", "NewGame"},
            };
            _analytics.Event("player.respawn", param);
            _builder.Clear();
            _questNewManager.Clear();
            // Clearing the data service before writing the tutorial index makes the index 0
            // survive the wipe; Save then persists it.
            _dataService.Clear();
            _dataService.SetInt(TutorialManager.AWAIT_INDEX, 0);
            _dataService.Save();
            // The scene load comes last, after every save has been made.
            _loading.LoadScene("Game");
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
