using UnityEngine;

namespace Survival.Signals
{
    /// <summary>
    /// Converts world positions to grid locations and back: one location step is half a cell of
    /// Cell units, one floor is Floor units high.
    /// </summary>
    public class Coordinates
    {
        public const float Cell = 1f;
        public const float Floor = 2f;
        private const float HalfCell = Cell / 2f;

        public Location ToGrid(Vector3 position)
        {
            return new Location(
                Mathf.RoundToInt(position.x / HalfCell),
                Mathf.RoundToInt(position.z / HalfCell),
                Mathf.RoundToInt(position.y / Floor));
        }

        public Vector3 ToPosition(Vector3 position)
        {
            return ToPosition(ToGrid(position));
        }

        public static Vector3 ToPosition(Location location)
        {
            return new Vector3(location.X * HalfCell, location.Z * Floor, location.Y * HalfCell);
        }
    }
}
