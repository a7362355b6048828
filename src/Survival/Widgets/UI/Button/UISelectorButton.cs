using System;
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// HUD button that can be highlighted (flashed) to draw the player's attention.
    /// </summary>
    public class UISelectorButton : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Button _button;
        [SerializeField]
        private GameObject _selection;

        public void Listen(Action onClick)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(onClick.Invoke);
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
        }

        public void ShowSelect(bool select)
        {
            _selection.SetActive(select);
        }
    }
}
