using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The crafting window: the list of recipes and the details of the selected one. It is
    /// opened with the uid of the recipe to point at (empty for none).
    /// </summary>
    public class CraftingStudiedManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UICraftingWindow _view;
        private readonly OnBack _onBack;
        private readonly ScreenStateChange _screenState;
        private readonly CraftRecipesStudiedManager _recipes;
        private readonly CraftStudiedInfoManager _info;

        private string _recipe;

        public CraftingStudiedManager(UICraftingWindow view, OnBack onBack, ScreenStateChange screenState,
            CraftRecipesStudiedManager recipes, CraftStudiedInfoManager info) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _screenState = screenState;
            _recipes = recipes;
            _info = info;
        }

        public void Open(string recipe)
        {
            _recipe = recipe;
        }

        public override void Show()
        {
            _recipes.Attach(_view.PanelsRoot);
            _info.Attach(_view.PanelsRoot);
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            // Closed by its button or with every window (a crafted building goes to placing), the
            // screen is the game's again.
            base.Hide(() =>
            {
                _recipes.Detach();
                _info.Detach();
                _screenState.Fire(ScreenState.None);
                onComplete();
            });
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
            _recipes.Listen();
            _info.Listen();
            _recipes.FocusOnRecipie(_recipe, _info);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
            _screenState.Fire(ScreenState.None);
        }
    }
}
