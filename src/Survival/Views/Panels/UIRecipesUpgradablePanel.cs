using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The recipes of a station: shows the selected one's name, or the hint of a recipe the station's
    /// level does not reach, and reports the pressed slot.
    /// </summary>
    public class UIRecipesUpgradablePanel : AbstractPanel
    {
        [SerializeField] private Text _selected;
        [SerializeField] private Text _hint;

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
        }

        public void Select(int index)
        {
            _selected.text = _recipes[index].Result[0].Thing.Uid;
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
            _hint.text = _recipes[index].Result[0].Thing.Uid;
        }
    }
}
