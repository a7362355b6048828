/*
 * Popup shown when the player has no boat, with a localized description and a button to go and
 * build one. While listening it is reparented under the HUD controller, and when closed it is
 * returned under the HUD interface. Building closes this popup and the map window, then opens the
 * crafting window on the "Boat" recipe.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Islands.View.Windows.View;
using Survival.Windows;
using Survival.Windows.Panels;

namespace Survival.Islands.View.Windows.Managers
{
    public class NoBoatWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly NoBoatWindow _view;
        private readonly OnBack _onBack;
        private readonly HudControlsManager _hudControls;
        private readonly LocalizationManager _localizationManager;
        
        private readonly Transitions _transitions;

        private readonly MapWindowManager _mapWindowManager;

        public NoBoatWindowManager(NoBoatWindow view,
            OnBack onBack,
            HudControlsManager hudControls,
            Transitions transitions,
            MapWindowManager mapWindowManager,
            LocalizationManager localizationManager) :
            base(view)
        {
            _view = view;
            _onBack = onBack;
            _hudControls = hudControls;
            _localizationManager = localizationManager;
            _transitions = transitions;
            _mapWindowManager = mapWindowManager;
        }

        public override void Listen()
        {
            // Reparents before listening so the popup draws under the HUD controller, and OnClose
            // undoes this.
            _view.SetPopupTransofrm();
            _view.Listen(OnClose, OnBuild);
        }

        private void OnClose()
        {
            _onBack.Fire();
            // Reparenting back happens after OnBack fires, on every close path including OnBuild.
            _view.SetNormalTransform();
        }

        private void SetDescription(string desc)
        {
            // desc is a key looked up in the "Islands" localization table, not display text.
            _view.SetTextDescription(_localizationManager.Get("Islands", desc));
        }

        private void OnBuild()
        {
            OnClose();
            _mapWindowManager.OnClose();
            // Fired last so the crafting window opens after both the popup and the map are closed.
            _transitions.Crafting.Fire("Boat");
        }

        public void Open(string value)
        {
            SetDescription(value);
        }

        /// <summary>
        /// Holds the signal that opens the crafting window with a recipe id, created once from the
        /// windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, string> Crafting;

            public Transitions(WindowsController window)
            {
                Crafting = window.Window<CraftingStudiedManager, string>();
            }
        }
    }
}
