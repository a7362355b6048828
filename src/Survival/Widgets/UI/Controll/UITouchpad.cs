using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Look area of the HUD. A press on the activity button is forwarded here with a reduced
    /// sensitivity, so that button can also turn the camera.
    /// </summary>
    public class UITouchpad : MonoBehaviour, IJoypad
    {
        private PointerEventData _pointer;
        private float _sensitivity = 1f;

        public Action OnTouch { get; set; }

        public void OnActivityPresed(PointerEventData eventData, float sensitivity)
        {
            _pointer = eventData;
            _sensitivity = sensitivity;
            OnTouch?.Invoke();
        }

        public void StopMove()
        {
            _pointer = null;
            _sensitivity = 1f;
        }

        public void Unlisten()
        {
            StopMove();
        }
    }
}
