using System;
using Acme.Interfaces;
using Acme.Joys;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Movement stick of the HUD. OnTouch is raised when the player touches it; while held, the
    /// knob's offset from where the touch began (within the stick's radius of 1) is written to the
    /// two axes it listens to; StopMove lets the knob go back to the centre.
    /// </summary>
    public class UIStick : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private Transform _knob;

        private JoysAxis _x;
        private JoysAxis _y;

        public Action OnTouch { get; set; }

        public void Listen(JoysAxis x, JoysAxis y)
        {
            _x = x;
            _y = y;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnTouch?.Invoke();
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            var offset = eventData.position - eventData.pressPosition;
            if (offset.magnitude > 1f) offset = offset.normalized;
            _knob.localPosition = offset;
            Set(offset.x, offset.y);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        public void StopMove()
        {
            _knob.localPosition = Vector3.zero;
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
