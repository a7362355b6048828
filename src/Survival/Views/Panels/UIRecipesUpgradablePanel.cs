using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Models;
using UnityEngine;
using UnityEngine.UI;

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
                var index = i;
                _names[i].transform.SetParent(_slots[i].transform, false);
                _slots[i].gameObject.SetActive(i < recipes.Count);
                _names[i].text = i < recipes.Count ? recipes[i].Result[0].Thing.Uid : string.Empty;
                _slots[i].onClick.RemoveAllListeners();
                _slots[i].onClick.AddListener(() => _onSlot?.Invoke(index));
            }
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
