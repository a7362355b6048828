using Construct;
using UnityEngine;

namespace Survival.Signals
{
    /// <summary>
    /// A neighbouring grid spot of a section with the placement expected there.
    /// </summary>
    public class SectionChild
    {
        public readonly Location Location;
        public readonly Air Orientation;

        public SectionChild(Location location, Air orientation)
        {
            Location = location;
            Orientation = orientation;
        }

        public int X => Location.X;
        public int Y => Location.Y;
        public int Z => Location.Z;
        public Vector3 Position => Coordinates.ToPosition(Location);

        /// <summary>
        /// True when the section stands on this spot with a matching placement.
        /// </summary>
        public bool CompareTo(Section section)
        {
            return section.X == X && section.Y == Y && section.Z == Z && (section.Orientation & Orientation) != 0;
        }
    }
}
