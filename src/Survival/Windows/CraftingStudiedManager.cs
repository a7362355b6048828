using System;
using System.Collections.Generic;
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
    public class CraftingStudiedManager : PanelsWindowManager, IOpen<string>
    {
        private readonly ScreenStateChange _screenState;
        private readonly CraftRecipesStudiedManager _recipes;
        private readonly CraftStudiedInfoManager _info;

        private string _recipe;

        public CraftingStudiedManager(UICraftingWindow view, OnBack onBack, ScreenStateChange screenState,
            CraftRecipesStudiedManager recipes, CraftStudiedInfoManager info) : base(view, onBack)
        {
            _screenState = screenState;
            _recipes = recipes;
            _info = info;
        }

        protected override IEnumerable<IPanel> Panels => new IPanel[] { _recipes, _info };

        public void Open(string recipe)
        {
            _recipe = recipe;
        }

        public override void Hide(Action onComplete)
        {
            // Closed by its button or with every window (a crafted building goes to placing), the
            // screen is the game's again.
            base.Hide(() =>
            {
                _screenState.Fire(ScreenState.None);
                onComplete();
            });
        }

        public override void Listen()
        {
            base.Listen();
            _recipes.FocusOnRecipie(_recipe, _info);
        }

        protected override void OnClose()
        {
            base.OnClose();
            _screenState.Fire(ScreenState.None);
        }
    }
}
