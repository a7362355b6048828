using System;
using Survival.Signals;
using UnityEngine;

namespace Construct
{
    /// <summary>
    /// One placed piece on the building grid: its spot (X, Y at half-cell steps, Z the floor), its
    /// placement and turn, and the neighbour spots it holds up or leans on.
    /// </summary>
    [Serializable]
    public class Section
    {
        private const Air WallAir = Air.Upper | Air.UpperLeft;

        public string Uid;
        public string Element;
        public int X;
        public int Y;
        public int Z;
        public Air Orientation;
        public int Angle;
        public Vector3 Position;

        public Section()
        {
            GenerateGuid();
        }

        public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
        {
            GenerateGuid();
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Orientation = orientation;
            Element = element;
            Position = position;
            Angle = Mathf.RoundToInt(rotation.eulerAngles.y);
        }

        private Location Location
        {
            get { return new Location(X, Y, Z); }
        }

        public void GenerateGuid()
        {
            Uid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// What a floor piece holds up: the four floor cells beside it, the walls on its four edges
        /// and the piece standing in its centre.
        /// </summary>
        public SectionChild[] Ground()
        {
            return new[]
            {
                Child(2, 0, 0, Air.Ground),
                Child(-2, 0, 0, Air.Ground),
                Child(0, 2, 0, Air.Ground),
                Child(0, -2, 0, Air.Ground),
                Child(1, 0, 0, WallAir),
                Child(-1, 0, 0, WallAir),
                Child(0, 1, 0, WallAir),
                Child(0, -1, 0, WallAir),
                Child(0, 0, 0, Air.Center)
            };
        }

        /// <summary>
        /// What a wall holds up: the wall above it and the floor cells on both of its sides one
        /// floor up.
        /// </summary>
        public SectionChild[] Wall()
        {
            return new[]
            {
                Child(0, 0, 1, WallAir),
                Across(1, 1, Air.Ground),
                Across(-1, 1, Air.Ground)
            };
        }

        /// <summary>
        /// What a centre piece holds up: the centre piece on the floor above.
        /// </summary>
        public SectionChild[] Center()
        {
            return new[]
            {
                Child(0, 0, 1, Air.Center)
            };
        }

        /// <summary>
        /// What a floor piece leans on: the floor cells beside it and the walls under its edges.
        /// </summary>
        public SectionChild[] SupportGround()
        {
            return new[]
            {
                Child(2, 0, 0, Air.Ground),
                Child(-2, 0, 0, Air.Ground),
                Child(0, 2, 0, Air.Ground),
                Child(0, -2, 0, Air.Ground),
                Child(1, 0, -1, WallAir),
                Child(-1, 0, -1, WallAir),
                Child(0, 1, -1, WallAir),
                Child(0, -1, -1, WallAir)
            };
        }

        /// <summary>
        /// What a wall leans on: the floor cells on both of its sides and the wall under it.
        /// </summary>
        public SectionChild[] SupportWall()
        {
            return new[]
            {
                Across(1, 0, Air.Ground),
                Across(-1, 0, Air.Ground),
                Child(0, 0, -1, WallAir)
            };
        }

        /// <summary>
        /// What a centre piece leans on: the floor cell it stands on and the centre piece below.
        /// </summary>
        public SectionChild[] SupportBarrle()
        {
            return new[]
            {
                Child(0, 0, 0, Air.Ground),
                Child(0, 0, -1, Air.Center)
            };
        }

        /// <summary>
        /// What a raised floor leans on: the walls under its edges.
        /// </summary>
        public SectionChild[] SupportAir()
        {
            return new[]
            {
                Child(1, 0, -1, WallAir),
                Child(-1, 0, -1, WallAir),
                Child(0, 1, -1, WallAir),
                Child(0, -1, -1, WallAir)
            };
        }

        private SectionChild Child(int x, int y, int z, Air orientation)
        {
            return new SectionChild(Location + new Location(x, y, z), orientation);
        }

        /// <summary>
        /// A spot across a wall's edge: an even X means the edge runs along Y, so the cells lie
        /// along X.
        /// </summary>
        private SectionChild Across(int side, int z, Air orientation)
        {
            return X % 2 == 0 ? Child(side, 0, z, orientation) : Child(0, side, z, orientation);
        }
    }
}
