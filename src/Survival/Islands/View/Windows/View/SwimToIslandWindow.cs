/*
 * View for the sail-to-island popup. It writes the water, food and time costs, the header and the
 * island picture, and fills the trophy slots. A separate battery slot is added when no trophy is a
 * battery and not all trophies are unknown.
 */
using Acme.Gui;
using Acme.Localization.Controllers;
using Acme.Utils;
using Survival.Islands.Data;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View
{
    public class SwimToIslandWindow : UIPopupWindow1Button
    {
       [Inject] private LocalizationManager _localization;
       [Inject] private GameTimer _gameTimer;
       [SerializeField] private Text _description;
       [SerializeField] private Text _time;
       [SerializeField] private Text _water;
       [SerializeField] private Text _food;
       [SerializeField] private Image _icon;
       [Header("Кнопки")] 
       [SerializeField] private GameObject _buttonSwim;

       [SerializeField] private UIUpgradableResultSlot[] _trophies;
       [SerializeField] private UIUpgradableResultSlot _alwaysBattery;
       
       
       private int _timerId;

       public void SetCost(IslandRequiredModel.CostModel cost)
       { 
           _water.text = cost.Water.ToString();
           _food.text = cost.Food.ToString();
           SetTime(cost.Time);
       }

       private void SetTime(int second)
       {
           // Splits seconds into hours, minutes and seconds, e.g. 3725 becomes "01:02:05".
           var h =second / 3600;
           var m =(second % 3600) / 60;
           var s =second % 60;
           _time.text =$"{h:d2}:{m:d2}:{s:d2}";
       }
       
       public void SetIcon(string sprite)
       {
           Other.UISupport.UISupport.SetSprite(_icon, sprite);
       }

       public void SetHeader(string text)
       {
           _description.text = text.ToUpper();
       }

       public void SetTrophies(string[] icons, string[] backgrounds, Things.Models.Item[] items)
       {
           // Icons, backgrounds and items must each hold at least as many entries as there are
           // trophy slots, and icons must not be null at those indexes.
           if (_trophies.Length == 0) return;
           bool battery = false;
           var unknownCount = 0;
           for (int i = 0; i <_trophies.Length; i++)
           {
               _trophies[i].Set(items[i], 0, true, false);
               _trophies[i].IconsSet(icons[i], backgrounds[i]);
               if (icons[i].Equals("battery"))
               {
                   battery = true;
               }

               if (icons[i].Equals("unknown_cell_02"))
               {
                   unknownCount++;
               }
           }

           // The extra battery slot is hidden when a trophy already shows the battery icon or
           // every slot shows the unknown placeholder.
           if (battery || unknownCount== _trophies.Length)
           {
                _alwaysBattery.gameObject.SetActive(false);
           }
           else
           {
               _alwaysBattery.gameObject.SetActive(true);
               _alwaysBattery.IconsSet("battery", "gray-icons");
           }
       }
    }
}
