using System;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
    /// <summary>
    /// Cloud over an undiscovered region of the sea map; a tap on it reports the region uid.
    /// </summary>
    public class MapCloud : MonoBehaviour
    {
        [SerializeField]
        private int _regionUid;

        private Action<int> _onClick;

        public int RegiounUid => _regionUid;

        public void Listen(Action<int> onClick)
        {
            _onClick = onClick;
        }

        public void Unlisten()
        {
            _onClick = null;
        }

        private void OnMouseUpAsButton()
        {
            _onClick?.Invoke(_regionUid);
        }
    }
}
