using System;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
    /// <summary>
    /// Tappable island or anchor on the sea map. It either reports the uid it was given or runs a
    /// plain action.
    /// </summary>
    public class UIMapButton : MonoBehaviour
    {
        private Action _onClick;

        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Listen<T>(Action<T> onClick, T uid)
        {
            _onClick = () => onClick(uid);
        }

        public void Unlisten()
        {
            _onClick = null;
        }

        private void OnMouseUpAsButton()
        {
            _onClick?.Invoke();
        }
    }
}
