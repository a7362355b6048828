/*
 * Fills in and runs the game-over statistics window. Show reads three local statistics entries and
 * truncates them to whole numbers. It then builds the heading from the player's death cause and
 * picks a subheader for known causes before showing the view. Pressing next unhooks the view,
 * hides it and, once it is hidden, opens the respawn window through Transitions.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Adrvertise;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.GameOver
{
    public class StatisticsWindowManager : AbstractWindowManager
    {
        private readonly StatisticsWindowView _view;
        private readonly LocalizationManager _localization;
        private readonly StatisticsManager _statisticsManager;
        private readonly AnalyticsManager _analytics;
        private readonly LevelManager _levelManager;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private PlayerJson _player;

        public StatisticsWindowManager(StatisticsWindowView view, LocalizationManager localization,
            StatisticsManager statisticsManager, AnalyticsManager analytics, LevelManager levelManager,
            PlayerManager playerManager, AnalyticsRaft analyticsRaft, Transitions transitions) : base(view)
        {
            _view = view;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _analytics = analytics;
            _levelManager = levelManager;
            _playerManager = playerManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
        }

        public override void Show()
        {
            var statistics = new List<long>();
            _player = _playerManager.GetPlayerJson();

            // The game-time total is divided by 900 before display, so a total of 4500 shows as 5.
            double gameTime = _statisticsManager.GetLocalEntry("player.gameTime").Total / 900d;
            double kills = _statisticsManager.GetLocalEntry("player.enemyKills").Total;
            double resources = _statisticsManager.GetLocalEntry("resource.collected.all").Total;

            // The casts truncate, so 5.9 shows as 5.
            statistics.Add((long)gameTime);
            statistics.Add((long)kills);
            statistics.Add((long)resources);

            var cause = _player.Death;
            // The cause is passed as an argument to the localized heading.
            var heading = _localization.Get("GameOver.Reason", cause);

            // Causes not listed in either branch leave the subheader as it was.
            if (cause == "Zombie" || cause == "Crab" || cause == "Spider" ||
                cause == "SpittingSpider" || cause == "SpiderTutorial")
            {
                _view.SetSubheader(_localization.Get("GameOver.WeaponHint"));
            }
            else if (cause == "Hunger" || cause == "Thirst")
            {
                _view.SetSubheader(_localization.Get("GameOver.Exhausted"));
            }

            if (cause == "SpiderTutorial")
            {
                // A death to the tutorial spider is also reported to tutorial analytics.
                _analyticsRaft.OnDeathInTutorial();
            }
            // Upper-casing with the invariant culture keeps the heading independent of the device
            // locale.
            _view.SetHeading(heading.ToUpper(System.Globalization.CultureInfo.InvariantCulture));
            _view.Show(statistics.ToArray());
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        private void OnNext()
        {
            _view.Unlisten();
            // Respawn.Fire is passed as the hide callback, so the respawn window opens only after
            // the hide delay.
            _view.Hide(_transitions.Respawn.Fire);
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }

        public class Transitions
        {
            /// <summary>
            /// Resolved once from the window controller, when the injected constructor runs.
            /// </summary>
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
            }
        }
    }
}
