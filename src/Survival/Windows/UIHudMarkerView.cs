using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Markers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows
{
    /// <summary>
    /// HUD layer of the world markers: one icon per marker, hidden while its marker is hidden, a
    /// tap on it runs the marker's action; the marker a quest step points at is drawn larger.
    /// </summary>
    public class UIHudMarkerView : AbstractPanel
    {
        private const float SELECTED_SCALE = 1.5f;

        [SerializeField]
        private Image _markerPrefab;
        [SerializeField]
        private Transform _content;

        private readonly Dictionary<string, Image> _icons = new Dictionary<string, Image>();
        private readonly Dictionary<string, Marker> _markers = new Dictionary<string, Marker>();

        public void Add(Marker marker)
        {
            if (!_icons.TryGetValue(marker.Uid, out var icon))
            {
                icon = Instantiate(_markerPrefab, _content, false);
                icon.name = marker.Uid;
                // A tap on the icon runs the action of the marker it shows now.
                var uid = marker.Uid;
                icon.gameObject.AddComponent<Button>().onClick.AddListener(() => _markers[uid].OnClick?.Invoke());
                _icons[marker.Uid] = icon;
            }

            _markers[marker.Uid] = marker;
            icon.SetSprite(marker.Icon);
            icon.gameObject.SetActive(!marker.Hide);
        }

        public void Remove(Marker marker)
        {
            if (!_icons.TryGetValue(marker.Uid, out var icon))
                return;
            Destroy(icon.gameObject);
            _icons.Remove(marker.Uid);
            _markers.Remove(marker.Uid);
        }

        public void SelectMarker(string uid, bool select)
        {
            if (string.IsNullOrEmpty(uid) || !_icons.TryGetValue(uid, out var icon))
                return;
            icon.transform.localScale = Vector3.one * (select ? SELECTED_SCALE : 1f);
        }
    }
}
