/*
 * Displays the anchor swim popup: a title, description, trip time, food and water cost, and close
 * and ok buttons. The cost and time groups hide themselves when their values are zero, and the ok
 * button can be flashed to draw attention.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GlobalMap.MapView.PopWindows.DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class AnchorSwimWindow : AbstractWindowPrefab
    {
        [SerializeField] private Text _description;
        [SerializeField] private Text _label;
        [SerializeField] private Text _time;
        [SerializeField] private Text _water;
        [SerializeField] private Text _food;
        [SerializeField] private GameObject _timeObjects;
        [SerializeField] private GameObject _costsObject;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISelectorButton _ok;

        private int _timerId;

        private void Start()
        {
            // Reparents the window under the scene's UIHudController at startup.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        public virtual void Listen(Action onClose, Action onOk)
        {
            // Close is wired both to the close button and through the base class ListenClose.
            if (_close != null)
            {
                _close.Listen(onClose);
                ListenClose(onClose);
            }

            if (_ok != null)
            {
                _ok.Listen(onOk);
            }
        }

        public override void Unlisten()
        {
            if(_close != null)
            {
                _close.Unlisten();
            }
            if(_ok != null)
            {
                _ok.Unlisten();
            }
        }
        
        /// <summary>
        /// The cost block is shown only when at least one of food or water is non-zero.
        /// </summary>
        public void SetCost(int food, int water)
        {
            _water.text = water.ToString();
            _food.text = food.ToString();
            _costsObject.SetActive(food != 0 || water != 0);
        }

        /// <summary>
        /// A zero or negative time hides the time block. Otherwise it is shown as hh:mm:ss, so 3725
        /// seconds becomes 01:02:05. Hours above 99 take more digits.
        /// </summary>
        public void SetTime(int second)
        {
            if (second <= 0)
            {
                _timeObjects.Deactivate();
                return;
            }

            _timeObjects.Activate();
            
            var hh = second / 3600;
            var mm = (second % 3600) / 60;
            var ss = second % 60;

            _time.text = $"{hh:d2}:{mm:d2}:{ss:d2}";
        }

        public void SetDescriptions(string textHeader, string textLabel)
        {
            _description.text = textHeader.ToUpper();
            _label.text = textLabel;
        }

        public void SetFlashButton(bool flash)
        {
            // Unity's overloaded equality reports a destroyed component as null, so a signal
            // arriving after destruction returns here instead of touching the button.
            if (this == null || gameObject == null || _ok == null)
            {
                return;
            }
            _ok.ShowSelect(flash);
        }
    }
}
