/*
 * Crafting window of the current station, built from two panels: the recipes list and the
 * station's production slots. Open only records the recipe to point at and fires ScreenStateChange
 * with Crafting. The recipe reaches the recipes panel later, in Show, together with
 * StationManager.Current, so both are read at show time. Hide hands the base hide a callback that
 * resets the screen state to None before calling the caller's onComplete.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The window of the station the player opened (StationManager.Current): its recipes and its
    /// production slots. It is opened with the recipe to point at (empty for none).
    /// </summary>
    public class StationWindowManager : PanelsWindowManager, IOpen<string>
    {
        private readonly ScreenStateChange _screenState;
        private readonly StationManager _stationManager;
        private readonly RecipesUpgradableManager _recipes;
        private readonly StationUpgradableManager _station;

        private string _recipe;

        public StationWindowManager(UIStationWindow view, OnBack onBack, ScreenStateChange screenState,
            StationManager stationManager, RecipesUpgradableManager recipes, StationUpgradableManager station)
            : base(view, onBack)
        {
            _screenState = screenState;
            _stationManager = stationManager;
            _recipes = recipes;
            _station = station;
        }

        /// <summary>
        /// A new array is built on every read, with the recipes panel first and the station panel
        /// second.
        /// </summary>
        protected override IEnumerable<IPanel> Panels => new IPanel[] { _recipes, _station };

        public void Open(string recipe)
        {
            _recipe = recipe;
            _screenState.Fire(ScreenState.Crafting);
        }

        public override void Show()
        {
            _recipes.SetStation(_stationManager.Current, _recipe);
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(() =>
            {
                _screenState.Fire(ScreenState.None);
                onComplete();
            });
        }
    }
}
