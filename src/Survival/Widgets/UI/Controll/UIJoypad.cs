using System;
using Acme.Interfaces;
using Acme.Joys;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// A control of the HUD that writes to the two axes it listens to until the finger lifts.
    /// OnTouch is raised when the player touches it.
    /// </summary>
    public abstract class UIJoypad : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        private JoysAxis _x;
        private JoysAxis _y;

        public Action OnTouch { get; set; }

        public void Listen(JoysAxis x, JoysAxis y)
        {
            _x = x;
            _y = y;
        }

        public abstract void OnPointerDown(PointerEventData eventData);

        public abstract void OnDrag(PointerEventData eventData);

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        public abstract void StopMove();

        public void Unlisten()
        {
            StopMove();
            _x = null;
            _y = null;
        }

        protected void Set(float x, float y)
        {
            if (_x == null) return;
            _x.Value = x;
            _y.Value = y;
        }
    }
}
