/*
 * Shows the visible recipes, sorted by Order, as a list of slots and turns a slot choice into a
 * recipe selection. A click from the view, or an outside call to FocusOnRecipie, goes through
 * OnSlot. OnSlot highlights the slot and, 0.1 s later, fires RecipeSelect and UpdateInterfaceTree.
 * The study-in-progress flag arrives through RecipeStudyInProgress, and that subscription and the
 * level-unload one are dropped together when the level unloads. While the view is active, Step
 * redraws the slots at most once per second.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using DG.Tweening;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Save.Models;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Zenject;


namespace Survival.Windows.Panels
{
    public class CraftRecipesStudiedManager : ICrafting, IStepable, IPanel
    {
        private readonly UICraftRecipesStudiedPanel _view;
        private readonly RecipeSelect _onSelect;
        /// <summary>
        /// Visible recipes sorted by Order, fixed at construction; slot indices from the view and
        /// from FocusOnRecipie both index into this list.
        /// </summary>
        private readonly List<Recipe> _recipes;
        private readonly PlayerManager _playerManager;
        private readonly UpdateInterfaceTree _updateInterface;
        private readonly RecipeStudyInProgress _recipeStudyInProgress;
        private readonly UnloadLevel _unloadLevel;
        private CraftStudiedInfoManager _craftStudiedInfoManager;
        private float _nextTimeRefresh;
        private PlayerJson _player;
        private bool _isStudyInProgress;
        /// <summary>
        /// Index of the recipe last focused through FocusOnRecipie; -1 when the uid was empty or
        /// not found in _recipes.
        /// </summary>
        private int _index = -1;

        public CraftRecipesStudiedManager(UICraftRecipesStudiedPanel view, Items items,
            PlayerManager playerManager, UpdateInterfaceTree updateInterface,
            RecipeStudyInProgress recipeStudyInProgress, UnloadLevel unloadLevel, RecipeSelect onSelect)
        {
            _view = view;
            _onSelect = onSelect;
            _playerManager = playerManager;
            _updateInterface = updateInterface;
            _recipeStudyInProgress = recipeStudyInProgress;
            _unloadLevel = unloadLevel;
            _recipes = items.Recipes
                .Where(r => r.IsVisible)
                .OrderBy(r => r.Order)
                .ToList();
            // The view is filled here only when a player record already exists; Listen reads the
            // record again and refills the view each time the panel opens.
            _player = _playerManager.GetPlayerJson();
            if (_player != null)
            {
                _view.SetRecipes(_recipes, _player);
            }

            // These subscriptions last for the object's lifetime and are removed in OnUnloadLevel,
            // not in Unlisten.
            _recipeStudyInProgress.Listen(OnStudyInProgress);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid => "CraftRecipesStudied";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(index =>
            {
                OnSlot(index, false);
            });
            _player = _playerManager.GetPlayerJson();
            _view.SetRecipes(_recipes, _player);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnUnloadLevel()
        {
            _recipeStudyInProgress.Unlisten(OnStudyInProgress);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnStudyInProgress(bool inProgress)
        {
            _isStudyInProgress = inProgress;
        }

        private void OnSlot(int index, bool flash)
        {
            // Clearing first keeps at most one slot highlighted; a negative index leaves nothing
            // selected and fires nothing.
            _view.Deselect();
            if (index < 0)
            {
                return;
            }
            if(flash)
                _view.SelectAndFlash(index);
            else _view.Select(index);

            if (_craftStudiedInfoManager != null)
            {
                _craftStudiedInfoManager.FocusOnButton(false);
            }

            // The selection signal and the interface update fire 0.1 s later through DOTween; the
            // closure keeps the index chosen now.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                _onSelect.Fire(_recipes[index]);
                _updateInterface.Fire();
            });
        }

        public void FocusOnRecipie(string value, CraftStudiedInfoManager craftStudiedInfoManager)
        {
            if (string.IsNullOrEmpty(value))
            {
                _view.Deselect();
                _index = -1;
            }
            else
            {
                // FindIndex yields -1 for an unknown or hidden uid, which OnSlot treats as a plain
                // deselect.
                _index = _recipes.FindIndex(f => f.Uid == value);
            }
            // OnSlot runs before the new info manager is stored, so it unfocuses the one stored
            // earlier. The call below then focuses the new one, which is true whenever a non-empty
            // uid was passed, even if it was not found.
            OnSlot(_index, true);
            _craftStudiedInfoManager = craftStudiedInfoManager;
            _craftStudiedInfoManager.FocusOnButton(!string.IsNullOrEmpty(value));
        }

        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void Step()
        {
            // Throttled to one redraw per second, using the player record read at the last Listen
            // or in the constructor.
            if (Time.time < _nextTimeRefresh)
                return;
            _view.Refresh(_recipes, _player);
            _nextTimeRefresh = Time.time + 1;
        }
    }
}
