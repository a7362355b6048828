/*
 * View for the water-or-food popup. Each setter writes localized description and button text and
 * returns the uid of the station that supplies the missing resource.
 */
using UnityEngine;
using Acme.Localization.Components;
using Survival.Views.UIView;

namespace Survival.Islands.View.Windows.View
{
    public class NeedWaterFoodWindow : UIPopupWindow1Button
    {
        [SerializeField] private TextLocalization _description;
        [SerializeField] private TextLocalization _button;

        public string SetNeedWater()
        {
            var name = "RainCatcher";
            _description.Set("IslandWindow.Cost", "Water");
            _button.Set(name, "Name");
            return name;
        }

        public string SetNeedFood()
        {
            var name = "FishNet";
            _description.Set("IslandWindow.Cost", "Food");
            // Unlike the water case, the food button text comes from the IslandWindow.Cost table,
            // not from the station's own name entry.
            _button.Set("IslandWindow.Cost", "Net");
            return name;
        }
    }
}
