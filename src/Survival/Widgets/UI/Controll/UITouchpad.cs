using System;
using Acme.Interfaces;
using Acme.Joys;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Look area of the HUD: a drag writes its movement, times the sensitivity, to the two axes it
    /// listens to, until the finger lifts. A press on the activity button is forwarded here with a
    /// reduced sensitivity, so that button can also turn the camera.
    /// </summary>
    public class UITouchpad : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        private PointerEventData _pointer;
        private float _sensitivity = 1f;
        private JoysAxis _x;
        private JoysAxis _y;

        public Action OnTouch { get; set; }

        public void Listen(JoysAxis x, JoysAxis y)
        {
            _x = x;
            _y = y;
        }

        public void OnActivityPresed(PointerEventData eventData, float sensitivity)
        {
            _pointer = eventData;
            _sensitivity = sensitivity;
            OnTouch?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _pointer = eventData;
            OnTouch?.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Set(eventData.delta.x * _sensitivity, eventData.delta.y * _sensitivity);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        public void StopMove()
        {
            _pointer = null;
            _sensitivity = 1f;
            Set(0f, 0f);
        }

        public void Unlisten()
        {
            StopMove();
            _x = null;
            _y = null;
        }

        private void Set(float x, float y)
        {
            if (_x == null) return;
            _x.Value = x;
            _y.Value = y;
        }
    }
}
