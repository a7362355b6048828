/*
 * When asked for a construction uid, finds the nearest free, supported grid slot around the player
 * and turns the player toward it. The constructor subscribes TryFindBuildPlace to
 * FindConstructionPlace and Dispose to UnloadLevel; Dispose drops both subscriptions. Candidate
 * slots depend on the parity of the player's grid X and Y, each case with its own pattern per
 * section type. Candidates are filtered by grid emptiness and Builder.HasSupport, then ordered by
 * distance. HasWall reuses the wall patterns to test for nearby walls.
 */
using System;
using System.Linq;
using Construct.Controllers;
using Construct.Intereface;
using LoadLevelManager.Signals;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
    public class BuilderHelper
    {
        private static readonly Vector3 _zero = Vector3.zero;
        /// <summary>
        /// Moves the sampled point half a unit below the player before snapping it to the grid.
        /// </summary>
        private static readonly Vector3 _down = new Vector3(0f, -0.5f, 0f);

        /// <summary>
        /// Grid offsets in units where one full step is 2: a half step is 1, a step is 2, and a
        /// step and a half is 3. "Up" changes the second component and "right" the first.
        /// </summary>
        private static readonly Location _upHalfStep = new Location(0, 1, 0);
        private static readonly Location _rightHalfStep = new Location(1, 0, 0);
        private static readonly Location _upStep = new Location(0, 2, 0);
        private static readonly Location _rightStep = new Location(2, 0, 0);

        private static readonly Location _upStepHalf = new Location(0, 3, 0);
        private static readonly Location _rightStepHalf = new Location(3, 0, 0);

        /// <summary>
        /// Wall slots combine both the Upper and UpperLeft flags.
        /// </summary>
        private const Air _wallAir = Air.Upper | Air.UpperLeft;
        private const Air _centerAir = Air.Center;
        private const Air _groundAir = Air.Ground;

        private readonly Coordinates _coordinates;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Movement _playerController;
        private readonly Constructions _constructions;
        private readonly PlayerLookAt _playerLookAt;
        private readonly LockInput _lockInput;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly UnloadLevel _unloadLevel;

        public BuilderHelper(Coordinates coordinates, Building building, Builder builder, Movement playerController, Constructions constructions, PlayerLookAt playerLookAt, 
            FindConstructionPlace findConstructionPlace, UnloadLevel unloadLevel, LockInput lockInput)
        {
            _coordinates = coordinates;
            _building = building;
            _builder = builder;
            _playerController = playerController;
            _constructions = constructions;
            _playerLookAt = playerLookAt;
            _findConstructionPlace = findConstructionPlace;
            _unloadLevel = unloadLevel;
            _lockInput = lockInput;

            _findConstructionPlace.Listen(TryFindBuildPlace);
            _unloadLevel.Listen(Dispose);
        }

        private void Dispose()
        {
            _findConstructionPlace.Unlisten(TryFindBuildPlace);
            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// An unknown uid does nothing. On success, input is locked and the player turned toward
        /// the spot over the same 0.6 seconds.
        /// </summary>
        private void TryFindBuildPlace(string uid)
        {
            Construction construction = _constructions.Find(uid);
            if (construction == null) return;
            if (TryBuild(construction.Placement, construction.SectionType, out Vector3 look))
            {
                D.Plain($"***TryBuild = {true}***").Blue.Log();
                const float duration = 0.6f;
                _lockInput.Fire(duration);
                _playerLookAt.Fire(look, duration);
            }
        }

        /// <summary>
        /// Returns false when no candidate passes, with look left at zero. Section types without a
        /// pattern, such as AirGround, throw from GetChilds.
        /// </summary>
        private bool TryBuild(Air placement, SectionType type, out Vector3 look)
        {
            look = new Vector3();
            Vector3 position = _coordinates.ToPosition(_playerController.Position + _down);
            Location location = _coordinates.ToGrid(position);

            SectionChild[] childs = GetChilds(location, type);

            // && binds tighter than ||. A slot at Z 0 with Ground placement needs no support, and
            // every other slot needs a probe section, with the placement and Angle 90, that passes
            // HasSupport for `type`. Survivors are sorted by squared distance to the player.
            var orderedChilds =
                from child in childs
                where _building.IsEmpty(child.Position, child.Orientation)
                      && (child.Z == 0 && placement == Air.Ground || _builder.HasSupport(new Section
                      {
                          X = child.X,
                          Y = child.Y,
                          Z = child.Z,
                          Orientation = placement,
                          Angle = 90
                      }, type))
                orderby (child.Position - _playerController.Position).sqrMagnitude
                select child;

            if (orderedChilds.Count() <= 0) return false;
            look = orderedChilds.First().Position;
            return true;
        }

        /// <summary>
        /// True when at least one wall slot around the location is occupied. For example, four
        /// slots with three empty give true.
        /// </summary>
        public bool HasWall(Vector3 look)
        {
            Vector3 position = _coordinates.ToPosition(look);
            Location location = _coordinates.ToGrid(position);
            SectionChild[] wallChilds = GetChilds(location, SectionType.Wall);
            var empties = from child in wallChilds where _building.IsEmpty(child.Position, child.Orientation) select child;
            return empties.Count() < wallChilds.Length; 
        }

        /// <summary>
        /// Picks the pattern by the parity of X and Y: (4, 6) is a joint, (3, 5) a center, and (4,
        /// 5) or (3, 6) a joint-center.
        /// </summary>
        private SectionChild[] GetChilds(Location location, SectionType type)
        {
            int x = location.X % 2;
            int y = location.Y % 2;

            if (x == 0
            &&  y == 0)
            {
                return GetJointChilds(location, type);
            }
            else 
            if (x == 1
            &&  y == 1)
            {
                return GetCenterChilds(location, type );
            }
            else
            {
                return GetJointCenterChilds(location, type);
            }
        }

        private SectionChild[] GetCenterChilds(Location location, SectionType supportType)
        {
            switch(supportType)
            {
                case SectionType.Ground:
                    return GetCenterCenter(location, _groundAir);
                case SectionType.Wall:
                    return GetCenterWall(location);
                case SectionType.Center:
                    return GetCenterCenter(location, _centerAir);
                case SectionType.InWater:
                    return GetCenterCenter(location, _groundAir);
                case SectionType.InWaterConnected:
                    return GetCenterCenter(location, _groundAir);
                default:
                    throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// Returns the 24 cells of a 5 by 5 block spaced a full step apart around the location,
        /// without the location itself. For example, from (5, 5) X and Y each run from 1 to 9 in
        /// steps of 2.
        /// </summary>
        private SectionChild[] GetCenterCenter(Location location, Air placement)
        {
            const int reach = 2;
            const int xDim = reach * 2 + 1;
            const int yDim = reach * 2 + 1;
            const int dim = (xDim * yDim) - 1;

            var childs = new SectionChild[dim];
            int elem = 0;

            for (int xi = 0; xi < xDim; ++xi)
            {
                for (int yi = 0; yi < yDim; ++yi)
                {
                    if (xi == reach && yi == reach)
                    {
                        continue; // skip self
                    }
                    childs[elem++] = new SectionChild(
                        location + _upStep * (xi - reach) + _rightStep * (yi - reach), placement);
                }
            }
            return childs;
        }

        /// <summary>
        /// Eight wall slots: a full step up or down with a half step sideways, and a half step up
        /// or down with a full step sideways.
        /// </summary>
        private SectionChild[] GetCenterWall(Location location)
        {
            return new SectionChild[] 
            {
                new SectionChild( location + _upStep + _rightHalfStep, _wallAir),
                new SectionChild( location - _upStep + _rightHalfStep, _wallAir),
                new SectionChild( location + _upStep - _rightHalfStep, _wallAir),
                new SectionChild( location - _upStep - _rightHalfStep, _wallAir),
                new SectionChild( location + _upHalfStep + _rightStep, _wallAir),
                new SectionChild( location + _upHalfStep - _rightStep, _wallAir),
                new SectionChild( location - _upHalfStep + _rightStep, _wallAir),
                new SectionChild( location - _upHalfStep - _rightStep, _wallAir)
            };
        }

        private SectionChild[] GetJointChilds(Location location, SectionType supportType)
        {
            switch(supportType)
            {
                case SectionType.Ground:
                    return GetJointCenter(location, _groundAir);
                case SectionType.Wall:
                    return GetJointWall(location);
                case SectionType.Center:
                    return GetJointCenter(location, _centerAir);
                case SectionType.InWater:
                    return GetJointCenter(location, _groundAir);
                case SectionType.InWaterConnected:
                    return GetJointCenter(location, _groundAir);
                default:
                    throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// Returns 36 slots from a 6 by 6 block. The offset in each axis is -5, -3, -1, 1, 3 or 5
        /// half steps, so every slot lies an odd distance from the joint.
        /// </summary>
        private SectionChild[] GetJointCenter(Location location, Air placement)
        {
            const int reach = 3;
            const int xDim = reach * 2;
            const int yDim = reach * 2;
            const int dim = xDim * yDim;

            var childs = new SectionChild[dim];
            int elem = 0;

            for (int xi = 0; xi < xDim; ++xi)
            {
                for (int yi = 0; yi < yDim; ++yi)
                {
                    childs[elem++] = new SectionChild(
                        location + _upHalfStep * (-xDim + 1 + 2 * xi)   // 1 or 3
                                 + _rightHalfStep * (-yDim + 1 + 2 * yi), placement);// 1 or 3
                }
            }
            return childs;
        }

        /// <summary>
        /// Four wall slots, a step and a half from the joint along each axis.
        /// </summary>
        private SectionChild[] GetJointWall(Location location)
        {
            return new SectionChild[] 
            {
                new SectionChild( location + _upStepHalf, _wallAir),
                new SectionChild( location - _upStepHalf, _wallAir),
                new SectionChild( location + _rightStepHalf, _wallAir),
                new SectionChild( location - _rightStepHalf, _wallAir)
            };
        }

        /// <summary>
        /// Used when exactly one of X and Y is odd, which puts the location on an edge between
        /// joints.
        /// </summary>
        private SectionChild[] GetJointCenterChilds(Location location, SectionType supportType)
        {
            switch(supportType)
            {
                case SectionType.Ground:
                    return GetCenterJointCenter(location, _groundAir);
                case SectionType.Wall:
                    return GetCenterJointWall(location);
                case SectionType.Center:
                    return GetCenterJointCenter(location, _centerAir);
                case SectionType.InWater:
                    return GetCenterJointCenter(location, _groundAir);
                case SectionType.InWaterConnected:
                    return GetCenterJointCenter(location, _groundAir);
                default:
                    throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
            }
        }

        /// <summary>
        /// Returns 20 slots: five along the lead axis at -4, -2, 0, 2, 4, times four across at -3,
        /// -1, 1, 3. With an even X, the lead is up (Y) and the cross is right (X); otherwise the
        /// two swap.
        /// </summary>
        private SectionChild[] GetCenterJointCenter(Location location, Air placement)
        {
            Location leadStep;
            Location crossStep;
            if ( location.X % 2 == 0)
            {
                leadStep = _upStep;
                crossStep = _rightHalfStep;
            }
            else
            {
                leadStep = _rightStep;
                crossStep = _upHalfStep;
            }

            const int reach = 2;
            const int xDim = reach * 2;
            const int yDim = reach * 2 + 1;
            const int dim = xDim * yDim;

            var childs = new SectionChild[dim];
            int elem = 0;

            for (int xi = 0; xi < xDim; ++xi)
            {
                for (int yi = 0; yi < yDim; ++yi)
                {
                    childs[elem++] = new SectionChild(
                        location + leadStep  * (-reach + yi)   
                                 + crossStep  * (-yDim + 2 + 2 * xi), placement);
                }
            }
            return childs;
        }

        /// <summary>
        /// Four wall slots, one full step away along each axis.
        /// </summary>
        private SectionChild[] GetCenterJointWall(Location location)
        {
            return new SectionChild[] 
            {
                new SectionChild( location + _upStep, _wallAir),
                new SectionChild( location - _upStep, _wallAir),
                new SectionChild( location + _rightStep, _wallAir),
                new SectionChild( location - _rightStep, _wallAir)
            };
        }
    }
}
