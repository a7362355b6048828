using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Wraps a UI button: Listen puts one click action on it (ListenPress one press and release
    /// action) and Unlisten takes them off; pressing shrinks the button a little until it is
    /// released.
    /// </summary>
    public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float PRESSED_SCALE = 0.95f;

        [SerializeField]
        private UnityEngine.UI.Button _button;

        private Action<bool, PointerEventData> _onPress;

        public void Listen(Action onClick)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(onClick.Invoke);
        }

        public void ListenPress(Action<bool, PointerEventData> onPress)
        {
            _onPress = onPress;
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
            _onPress = null;
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            transform.localScale = Vector3.one * PRESSED_SCALE;
            _onPress?.Invoke(true, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = Vector3.one;
            _onPress?.Invoke(false, eventData);
        }
    }
}
