using System;
using Acme.Gui.Abstractions;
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
    public class StationWindowManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UIStationWindow _view;
        private readonly OnBack _onBack;
        private readonly ScreenStateChange _screenState;
        private readonly StationManager _stationManager;
        private readonly RecipesUpgradableManager _recipes;
        private readonly StationUpgradableManager _station;

        private string _recipe;

        public StationWindowManager(UIStationWindow view, OnBack onBack, ScreenStateChange screenState,
            StationManager stationManager, RecipesUpgradableManager recipes, StationUpgradableManager station)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _screenState = screenState;
            _stationManager = stationManager;
            _recipes = recipes;
            _station = station;
        }

        public void Open(string recipe)
        {
            _recipe = recipe;
            _screenState.Fire(ScreenState.Crafting);
        }

        public override void Show()
        {
            _recipes.SetStation(_stationManager.Current, _recipe);
            _recipes.Attach(_view.PanelsRoot);
            _station.Attach(_view.PanelsRoot);
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(() =>
            {
                _recipes.Detach();
                _station.Detach();
                _screenState.Fire(ScreenState.None);
                onComplete();
            });
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
            _recipes.Listen();
            _station.Listen();
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _recipes.Unlisten();
            _station.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
