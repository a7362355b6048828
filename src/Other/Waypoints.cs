/*
 * Builds a ring of evenly spaced points in the XZ plane around the local origin and hands them out
 * one at a time in a loop. The point count is the integer part of the radius times five. The ring
 * is built in Awake, which ExecuteInEditMode also runs in the editor. Length and GetCurrentPoint
 * rebuild the ring on demand. Points are offsets, and the gizmo drawing adds the transform
 * position to them.
 */
using UnityEngine;

namespace Other
{
    [ExecuteInEditMode]
    public class Waypoints : MonoBehaviour
    {
        [SerializeField] private float _radius;
        [SerializeField] private bool _gizmos;

        private Vector3[] _points;
        /// <summary>
        /// Index of the next point to return; the getters clamp it to the last point when it is out
        /// of range.
        /// </summary>
        private int _currentPoint;

        public Vector3 GetPoint(int index)
        {
            return _points[index];
        }

        public int Length
        {
            get
            {
                // Built lazily. With _radius at zero, SetSizeArea leaves _points unset: no points.
                if (_points == null)
                {
                    SetSizeArea(_radius);
                }

                return _points == null ? 0 : _points.Length;
            }
        }

        /// <summary>
        /// Needs the ring to be built already. It returns the current point and then advances,
        /// wrapping to 0 after the last point. With an empty array the clamp sets the index to -1,
        /// and GetPoint throws.
        /// </summary>
        public Vector3 GetNextPoint()
        {
            if (_currentPoint < 0 || _currentPoint >= _points.Length)
            {
                _currentPoint = _points.Length - 1;
            }

            var position = GetPoint(_currentPoint);
            _currentPoint++;
            if (_currentPoint >= _points.Length)
            {
                _currentPoint = 0;
            }

            return position;
        }

        public Vector3 GetCurrentPoint()
        {
            // An empty or missing ring is rebuilt, using a radius of 8 when the serialized radius
            // is not positive, which gives 40 points.
            if (_points == null || _points.Length == 0)
            {
                if (_radius <= 0)
                {
                    _radius = 8;
                }

                SetSizeArea(_radius);
            }

            if (_currentPoint < 0 || _currentPoint >= _points.Length)
            {
                _currentPoint = _points.Length - 1;
            }

            return _points[_currentPoint];
        }

        private void Awake()
        {
            _currentPoint = 0;
            SetSizeArea(_radius);
        }

        public void SetSizeArea(float radius)
        {
            // This test reads the serialized field, not the argument, so a zero field blocks any
            // rebuild whatever radius is passed in.
            if (_radius == 0)
            {
                return;
            }

            // The cast applies before the multiply: a radius of 2.7 gives (int)2.7 * 5 = 10
            // points. If the array already has that length, it is kept.
            if (_points != null && (int) radius * 5 == _points.Length)
            {
                return;
            }

            _points = new Vector3[(int) radius * 5];
            // With 10 points the step is 2π/10, so point i sits at angle 0.2πi on a circle of the
            // full float radius. A radius below 1 gives an empty array, and the loop does not run.
            var angle = 2 * Mathf.PI / _points.Length;
            for (var i = 0; i < _points.Length; i++)
            {
                var a = angle * i;
                _points[i] = new Vector3(Mathf.Cos(a) * radius, 0, Mathf.Sin(a) * radius);
            }
        }

        private void OnDrawGizmos()
        {
            if (!_gizmos || _points == null)
            {
                return;
            }

            // Each point gets a yellow sphere and a green line to the next point; the last line
            // goes back to point 0 to close the ring.
            for (var i = 0; i < _points.Length; i++)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(_points[i] + transform.position, 0.25f);

                Gizmos.color = Color.green;
                var next = i == _points.Length - 1 ? _points[0] : _points[i + 1];
                Gizmos.DrawLine(_points[i] + transform.position, next + transform.position);
            }
        }
    }
}
