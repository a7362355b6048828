/*
 * Lists a station's recipes in a fixed set of buttons, each labelled with the localized name of
 * the recipe's first result. SetRecipes rebinds every button to report its own index through the
 * stored slot callback, and hides buttons past the recipe count. Select and ShowText look names up
 * in the list SetRecipes stored, so it has to run first.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Survival.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The recipes of a station, one slot each with the name of what it makes: shows the selected
    /// one's name, or the hint of a recipe the station's level does not reach, and reports the
    /// pressed slot.
    /// </summary>
    public class UIRecipesUpgradablePanel : AbstractPanel
    {
        [SerializeField] private Text _selected;
        [SerializeField] private Text _hint;
        [SerializeField] private Button[] _slots;
        [SerializeField] private Text[] _names;
        /// <summary>
        /// Injected by Zenject; NameOf needs it for every label.
        /// </summary>
        [Inject] private LocalizationManager _localization;

        private List<StationRecipe> _recipes = new List<StationRecipe>();
        private Action<int> _onSlot;
        private Action<int> _onLowLevel;

        public void Listen(Action<int> onSlot, Action<int> onLowLevel)
        {
            _onSlot = onSlot;
            _onLowLevel = onLowLevel;
        }

        public override void Unlisten()
        {
            _onSlot = null;
            _onLowLevel = null;
        }

        public void SetRecipes(StationInstance station, List<StationRecipe> recipes, string selected)
        {
            _recipes = recipes;
            _selected.text = selected;
            for (var i = 0; i < _slots.Length; i++)
            {
                // A copy of the loop variable, so each click lambda reports its own slot index
                // instead of sharing the final value of i.
                var index = i;
                // Each name text is moved onto its button, keeping its local layout.
                _names[i].transform.SetParent(_slots[i].transform, false);
                _slots[i].gameObject.SetActive(i < recipes.Count);
                // Slots past the recipe count get an empty name as well as being hidden.
                _names[i].text = i < recipes.Count ? NameOf(recipes[i]) : string.Empty;
                // Clearing first keeps repeated SetRecipes calls from stacking handlers on the
                // same button.
                _slots[i].onClick.RemoveAllListeners();
                // The lambda reads _onSlot at click time, so Listen may come before or after
                // SetRecipes, and Unlisten silences the buttons.
                _slots[i].onClick.AddListener(() => _onSlot?.Invoke(index));
            }
        }

        public void Select(int index)
        {
            _selected.text = NameOf(_recipes[index]);
            // Selecting clears any hint that ShowText left.
            _hint.text = string.Empty;
        }

        public void SelectAndFlash(int index)
        {
            Select(index);
        }

        public void Deselect()
        {
            _selected.text = string.Empty;
        }

        public void ShowText(int index)
        {
            _hint.text = NameOf(_recipes[index]);
        }

        private string NameOf(StationRecipe recipe)
        {
            // Uses only the first result, so the recipe's Result list must have at least one
            // entry.
            return _localization.Get(recipe.Result[0].Thing.Uid, "Name");
        }
    }
}
