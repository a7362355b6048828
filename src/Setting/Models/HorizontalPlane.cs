using UnityEngine;

namespace Setting.Models
{
    /// <summary>
    /// The horizontal plane buildings are placed on, at a height.
    /// </summary>
    public class HorizontalPlane
    {
        public float Height;

        /// <summary>
        /// Where the look from the position along the rotation meets the plane; false when it does not
        /// go down to it.
        /// </summary>
        public bool Cast(Vector3 position, Quaternion rotation, out Vector3 point)
        {
            var direction = rotation * Vector3.forward;
            if (direction.y >= 0 || position.y <= Height)
            {
                point = position;
                return false;
            }

            var distance = (Height - position.y) / direction.y;
            point = position + direction * distance;
            return true;
        }
    }
}
