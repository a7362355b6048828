using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Movement stick of the HUD. While held, the knob's offset from where the touch began (within
    /// the stick's radius of 1) is written to the two axes; StopMove lets the knob go back to the
    /// centre.
    /// </summary>
    public class UIStick : UIJoypad
    {
        [SerializeField]
        private Transform _knob;

        public override void OnPointerDown(PointerEventData eventData)
        {
            OnTouch?.Invoke();
            OnDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            var offset = eventData.position - eventData.pressPosition;
            if (offset.magnitude > 1f) offset = offset.normalized;
            _knob.localPosition = offset;
            Set(offset.x, offset.y);
        }

        public override void StopMove()
        {
            _knob.localPosition = Vector3.zero;
            Set(0f, 0f);
        }
    }
}
