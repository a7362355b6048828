/*
 * Keeps the recipe list given by SetRecipes and shows the selected recipe's Uid in one text.
 * FocusElement passes an index to the stored slot callback, which does nothing after Unlisten.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The list of recipes: shows the selected one's name and reports the pressed slot.
    /// </summary>
    public class UIRecipesPanel : AbstractPanel
    {
        [SerializeField] private Text _selected;

        private List<Recipe> _recipes = new List<Recipe>();
        private Action<int> _onSlot;

        public void Listen(Action<int> onSlot)
        {
            _onSlot = onSlot;
        }

        public override void Unlisten()
        {
            _onSlot = null;
        }

        public void SetRecipes(List<Recipe> recipes)
        {
            // Keeps the caller's list, not a copy, so later changes to it show up in Select.
            _recipes = recipes;
        }

        public void Select(int index)
        {
            // The index must lie within the stored list, or the indexer throws.
            _selected.text = _recipes[index].Uid;
        }

        public void Deselect()
        {
            _selected.text = string.Empty;
        }

        public void FocusElement(int index)
        {
            _onSlot?.Invoke(index);
        }
    }
}
