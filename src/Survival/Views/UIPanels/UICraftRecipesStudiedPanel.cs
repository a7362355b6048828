/*
 * Builds a growing pool of recipe slots from a prefab and fills them from the player's save data.
 * SetRecipes creates missing slots, hides surplus ones and calls Refresh, which decides for each
 * recipe whether to show a lock or a study marker. Slots are only hidden, never destroyed, so the
 * pool matches the longest list ever shown. Select, SelectAndFlash and Deselect only toggle the
 * slot frames.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Save.Models;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// Crafting list of the recipes the player can learn: one slot per recipe, locked above the
    /// player's level and marked while its study is running.
    /// </summary>
    public class UICraftRecipesStudiedPanel : AbstractPanel
    {
        [SerializeField]
        private UIRecipeSlot _slotPrefab;
        [SerializeField]
        private Transform _content;

        private readonly List<UIRecipeSlot> _slots = new List<UIRecipeSlot>();
        private Action<int> _onSlot;

        /// <summary>
        /// The slot prefab is a pattern, not a slot of the list.
        /// </summary>
        private void Awake()
        {
            _slotPrefab.gameObject.SetActive(false);
        }

        public void SetRecipes(List<Recipe> recipes, PlayerJson player)
        {
            while (_slots.Count < recipes.Count)
            {
                // Each new slot captures its own index, and the click goes through _onSlot at
                // click time, so Listen may be called after the slots exist.
                var index = _slots.Count;
                var slot = Instantiate(_slotPrefab, _content, false);
                slot.Listen(() => _onSlot?.Invoke(index));
                _slots.Add(slot);
            }

            for (var i = 0; i < _slots.Count; i++)
            {
                _slots[i].gameObject.SetActive(i < recipes.Count);
            }

            Refresh(recipes, player);
        }

        public void Refresh(List<Recipe> recipes, PlayerJson player)
        {
            // Local time in ticks, compared against the saved study timers.
            var now = DateTime.Now.Ticks;
            // Iterates the given list, so it must not be longer than the slots SetRecipes has
            // created.
            for (var i = 0; i < recipes.Count; i++)
            {
                var recipe = recipes[i];
                // The recipe's position among the player's known recipes; RecipeTimers is read at
                // the same position.
                var index = player.RecipeUids.IndexOf(recipe.Uid);
                // Locked only when the recipe is unknown and its level exceeds the player's level
                // plus one. At level 4, a level-5 recipe is open and a level-6 one is locked.
                var locked = index < 0 && player.Level + 1 < recipe.Level;
                // A known recipe counts as studying while its timer is a future tick value; a
                // timer of long.MaxValue never marks the slot.
                var studying = index >= 0 && player.RecipeTimers[index] != long.MaxValue &&
                               player.RecipeTimers[index] > now;
                _slots[i].Set(recipe.Result.Item.Icon, locked, studying);
            }
        }

        public void Listen(Action<int> onSlot)
        {
            _onSlot = onSlot;
        }

        public override void Unlisten()
        {
            _onSlot = null;
        }

        public void Select(int index)
        {
            _slots[index].ShowSelect(true, false);
        }

        public void SelectAndFlash(int index)
        {
            _slots[index].ShowSelect(true, true);
        }

        public void Deselect()
        {
            // Clears the frame on every slot in the pool, hidden ones included.
            foreach (var slot in _slots)
            {
                slot.ShowSelect(false, false);
            }
        }
    }
}
