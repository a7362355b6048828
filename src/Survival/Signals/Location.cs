namespace Survival.Signals
{
    /// <summary>
    /// A grid spot at half-cell resolution: X and Y across the raft (2 is one cell), Z the floor.
    /// </summary>
    public class Location
    {
        public readonly int X;
        public readonly int Y;
        public readonly int Z;

        public Location(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Location operator +(Location a, Location b)
        {
            return new Location(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Location operator -(Location a, Location b)
        {
            return new Location(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Location operator *(Location a, int factor)
        {
            return new Location(a.X * factor, a.Y * factor, a.Z * factor);
        }
    }
}
