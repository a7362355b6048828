/*
 * Shows a station's recipes in the upgradable recipe panel and fires StationRecipeSelect with the
 * recipe whose slot is clicked. SetStation must run before Listen, because Listen hands the stored
 * station, recipe list and preselected recipe uid to the view. While the panel listens, a
 * StationRecipeReset signal clears the selection, and slots reported as too low level show their
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Observer;
using Observer.Interfaces;
using Survival.GlobalMap;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels {
    public class RecipesUpgradableManager : ICrafting, IPanel {
        private readonly UIRecipesUpgradablePanel _view;
        private readonly StationRecipeSelect _onSelect;
        private readonly StationRecipeReset _recipeReset;
        private readonly GlobalMapManager _mapManager;
        
        private StationInstance _station;
        private List<StationRecipe> _recipes;
        private string _selectRecept;

        public RecipesUpgradableManager(
            UIRecipesUpgradablePanel view,
            StationRecipeSelect onSelect,
            GlobalMapManager mapManager,
            StationRecipeReset recipeReset) {
            
            _onSelect = onSelect;
            _view = view;
            _recipeReset = recipeReset;
            _mapManager = mapManager;
        }

        public string Uid => "RecipesUpgradable";

        public void Attach(Transform parent) => _view.Attach(parent);

        public void Detach() => _view.Detach();

        public void Listen() {
            _recipeReset.Listen(OnReset);
            
            _view.Listen(OnSlot, OnLowLevel);
            _view.SetRecipes(_station, _recipes, _selectRecept);
            // The preselected recipe is used once. A later Listen without a new SetStation opens
            // with nothing preselected.
            _selectRecept = string.Empty;
            
            _view.Deselect();
        }

        public void Unlisten() {
            _recipeReset.Unlisten(OnReset);
            _view.Unlisten();
        }

        private void OnSlot(int index) {
            _view.Select(index);
            _onSelect.Fire(_recipes[index]);
        }

        private void OnLowLevel(int index) => _view.ShowText(index);
        private void OnReset() => _view.Deselect();
        
        public void SetStation(StationInstance value, string selectRecept) {
            _station = value;
            _selectRecept = selectRecept;

            // For the station named "Radar", the list holds one recipe per region offered by the
            // map manager. It is the first recipe whose first result uid has the region id as its
            // second dot-separated part; for example, "x.4.y" matches region 4. The order follows
            // the regions, and regions without a matching recipe are skipped.
            if (value.Name == "Radar") {
                _recipes = new List<StationRecipe>();
                
                var regions = _mapManager.GetAvailableToDiscoverRegions();
                foreach (var regionID in regions) {
                    foreach (var recipe in value.Recipes) {
                        if (recipe.Result[0].Item.Uid.Uid.Split('.')[1] == regionID.ToString()) {
                            _recipes.Add(recipe);
                            break;
                        }
                    }
                }
            }
            else {
                _recipes = value.Recipes.ToList();
            }
        }

        public void SelectRecept(int index) => _view.SelectAndFlash(index);

    }
}
