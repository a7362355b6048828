using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// Places this arrow on the edge of _parent that faces the given orientation. _refresh lets it
    /// be re-placed from the inspector.
    /// </summary>
    public class Arrow : MonoBehaviour
    {
        [SerializeField] private RectTransform _parent;
        [SerializeField] private Orientation _orientation;
        [SerializeField] private bool _refresh;

        private void Update()
        {
            if (_refresh)
            {
                _refresh = false;
                Show();
            }
        }

        public void Show()
        {
            if (_parent == null) return;

            var direction = new Vector3(
                _orientation == Orientation.Right ? -1f : _orientation == Orientation.Left ? 1f : 0f,
                _orientation == Orientation.Up ? -1f : _orientation == Orientation.Down ? 1f : 0f,
                0f);
            var rect = GetComponent<RectTransform>();
            var size = _parent.sizeDelta;
            // Offsets by half the parent size against the direction, in the parent's own units, e.g.
            // Right with width 200 puts it 100 of those units to the right of the parent's position.
            rect.position = _parent.TransformPoint(-new Vector3(size.x * 0.5f * direction.x, size.y * 0.5f * direction.y, 0f));
        }
    }
}
