/*
 * Keeps the player's experience and level in the saved player record and shows them on the HUD
 * status bar. Experience arrives through the AddExpirience signal, which the constructor
 * subscribes to. The handler shows the gain, then adds it through the CurrentExpirience setter,
 * which levels up at the current threshold and feeds the surplus back in. Initialize clamps the
 * stored level and fires an initial LevelUp so listeners can sync. The IPanel methods do nothing.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Things.Models;
using Adrvertise;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;


namespace Survival.Windows.Panels
{
    public class ExpirienceManager : IHud, IInitializable, IPanel
    {
        private readonly UIHudStatusBar _view;
        private readonly AddExpirience _addExpirience;
        private readonly PlayerLevels _levels;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly LevelUp _levelUp;

        public ExpirienceManager(
            UIHudStatusBar view, 
            AddExpirience addExpirience, 
            PlayerLevels levels, 
            PlayerManager playerManager, 
            LevelUp levelUp, 
            AnalyticsManager analytics,
            AnalyticsRaft analyticsRaft
            )
        {
            _view = view;
            _addExpirience = addExpirience;
            _levels = levels;
            _playerManager = playerManager;
            _analytics = analytics;
            _analyticsRaft = analyticsRaft;
            _levelUp = levelUp;
            _addExpirience.Listen(AddExpirience);
        }

        /// <summary>
        /// Read fresh on every access, so all the members below act on the current player record.
        /// </summary>
        private PlayerJson Player => _playerManager.GetPlayerJson();

        /// <summary>
        /// Threshold for the stored 0-based Level; Initialize clamps Level to the last table index
        /// so this lookup stays in range.
        /// </summary>
        private float ExpirienceForLevel => _levels.Levels[Player.Level].Expirience;

        private float CurrentExpirience
        {
            get => Player.CurrentExpirience;
            set
            {
                Player.CurrentExpirience = value;
                // Leveling happens only while the displayed level is below the table length.
                // Example: with threshold 100, current 90 and a gain of 30, the total is 120;
                // UpLevel resets it to 0 and AddExp(20) carries the surplus, re-entering this
                // setter, so a large gain can pass several levels.
                if (_levelMax > _level && CurrentExpirience >= ExpirienceForLevel)
                {
                    var delta = CurrentExpirience - ExpirienceForLevel;
                    UpLevel();
                    AddExp((int) delta);
                }
            }
        }

        private int _levelMax => _levels.Levels.Length;

        /// <summary>
        /// The displayed level is 1-based: Level + 1, capped at the table length.
        /// </summary>
        private int _level => Mathf.Min(Player.Level + 1, _levelMax);

        public string Uid => "Expirience";

        public void Attach(Transform parent)
        {
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void Show(int amount)
        {
            // Only positive gains produce the floating "+ n" text.
            if (amount <= 0)
            {
                return;
            }
            _view.ShowExpirience($"+ {amount}");
        }

        private void AddExpirience(int amount)
        {
            Show(amount);
            AddExp(amount);
        }

        private void AddExp(int amount)
        {
            CurrentExpirience += amount;
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }

        private void UpLevel()
        {
            // The last table entry is the top level; past it, experience keeps accumulating
            // without a level change.
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                return;
            }

            // Fires the new 0-based level; the analytics call for stored levels 4 and 6 reports
            // them 1-based, as 5 and 7.
            _levelUp.Fire(++Player.Level);
            if (Player.Level==4||Player.Level==6) _analyticsRaft.UpLevel(Player.Level+1);
            // Resetting to 0 goes through the setter; the caller's AddExp then adds the surplus.
            CurrentExpirience = 0;
            var level = _level;
            _view.SetLevel(level);
            var data = new Dictionary<string, object>
            {
                {"Level", level.ToString()}
            };

            _analytics.Event("player.level.up", data);
        }

        public void Initialize()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                // Clamps a stored level beyond the table to its last index so ExpirienceForLevel
                // stays in range.
                Player.Level = _levels.Levels.Length - 1;
            }
            _view.SetLevel(_level);
            //Initial fire level up for update ui 
            _levelUp.Fire(_level-1, isInitial:true);
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }
    }
}
