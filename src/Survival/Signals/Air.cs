using System;

namespace Survival.Signals
{
    /// <summary>
    /// Placement of a section in its grid spot: on the ground, in the centre, or a wall along one
    /// of the two edges. Flags, so a mask can ask for either wall.
    /// </summary>
    [Flags]
    public enum Air
    {
        Ground = 1,
        Center = 2,
        Upper = 4,
        UpperLeft = 8
    }
}
