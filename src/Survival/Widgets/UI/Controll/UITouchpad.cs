using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Look area of the HUD: a drag writes its movement, times the sensitivity, to the two axes. A
    /// press on the activity button is forwarded here with a reduced sensitivity, so that button can
    /// also turn the camera.
    /// </summary>
    public class UITouchpad : UIJoypad
    {
        private float _sensitivity = 1f;

        public void OnActivityPresed(PointerEventData eventData, float sensitivity)
        {
            _sensitivity = sensitivity;
            OnTouch?.Invoke();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            OnTouch?.Invoke();
        }

        public override void OnDrag(PointerEventData eventData)
        {
            Set(eventData.delta.x * _sensitivity, eventData.delta.y * _sensitivity);
        }

        public override void StopMove()
        {
            _sensitivity = 1f;
            Set(0f, 0f);
        }
    }
}
