/*
 * Plans AI-driven moves that react to the pool around the character. Inspector fields choose Stop,
 * Force or AttemptNewDirection for each kind of obstacle: leaving the pool, specific ground types,
 * lines, static characters and static floating objects. GetForseenCoordinatesAndDirection takes a
 * direction from path finding, or the current direction, and rotates it at corners. It then works
 * out the target coordinates and checks the target tiles against each obstacle through GameManager
 * model queries. AttemptNewDirection asks path finding for another direction and loops until a
 * move is allowed, no retry is wanted, or a direction repeats. Start validates these settings
 * against the attached path finding component, and subclasses implement the two out-of-pool hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
    public abstract class AbstractMoveableAIBaseBehaviour : AbstractMoveableBaseBehaviour
    {
        [HeaderAttribute("Pool Awareness")]
        public bool IsPoolAware = true;
        /// <summary>
        /// Default reaction when the target tiles leave the pool. The ground-type fields below
        /// replace it when IgnoreGroundType is false and the first target tile has one of those
        /// ground types.
        /// </summary>
        [ConditionalHide(false, ConditionalSourceField = "IsPoolAware", ConditionalSourceField2 = "IgnoreGroundType", HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onOutOfPool = PathFindingOnObstacleEnum.Stop;

        [ConditionalHide("IsPoolAware", HideInInspector = true)]
        [SerializeField]
        protected bool IgnoreGroundType = true;
        [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onRaisedGround = PathFindingOnObstacleEnum.Stop;
        [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onWildWaterGround = PathFindingOnObstacleEnum.Stop;
        [ConditionalHide("IgnoreGroundType", Inverse = true, HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onWaterFloorGround = PathFindingOnObstacleEnum.Stop;

        [ConditionalHide("IsPoolAware", HideInInspector = true)]
        [SerializeField]
        protected bool _ignoreCorners;
        [ConditionalHide("IsPoolAware", HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onLines = PathFindingOnObstacleEnum.Stop;
        [ConditionalHide("IsPoolAware", HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onStaticCharacters = PathFindingOnObstacleEnum.Force;
        [ConditionalHide("IsPoolAware", HideInInspector = true)]
        [SerializeField]
        protected PathFindingOnObstacleEnum _onStaticFloatingObjects = PathFindingOnObstacleEnum.Force;

        public bool IgnoreCorners
        {
            get
            {
                return _ignoreCorners;
            }
        }

        public PathFindingOnObstacleEnum BehaviourOnOutOfPool
        {
            get
            {
                return _onOutOfPool;
            }
        }

        public PathFindingOnObstacleEnum BehaviourOnLines
        {
            get
            {
                return _onLines;
            }
        }

        public PathFindingOnObstacleEnum BehaviourOnStaticNPCs
        {
            get
            {
                return _onStaticCharacters;
            }
        }

        public PathFindingOnObstacleEnum BehaviourOnStaticFloatingObjects
        {
            get
            {
                return _onStaticFloatingObjects;
            }
        }

        /// <summary>
        /// Runs from Start through the base class, so bad settings throw before any move is
        /// planned.
        /// </summary>
        protected override void CheckRulesConsistency()
        {
            base.CheckRulesConsistency();

            // AttemptNewDirection needs path finding, because the retry path calls
            // _pathFindingBehaviour without a null check. Ground-type reactions count only when
            // IgnoreGroundType is false, matching how they are used.
            if (IsPoolAware && _pathFindingBehaviour == null)
            {
                if (_onOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onLines == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onStaticCharacters == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    (!IgnoreGroundType && (_onRaisedGround == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onWildWaterGround == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onWaterFloorGround == PathFindingOnObstacleEnum.AttemptNewDirection)))
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that have Pool Awareness must have a PathFinding Component to Attempt New Direction. Incriminated :" + this.gameObject.name);
                }
            }

            // The as-cast result is used as a Unity object boolean, so this is true only when the
            // attached path finding component is a PathFinding1x1DiagonalBehaviour. Such a
            // component needs IgnoreCorners, lines set to Force and no AttemptNewDirection; the
            // ground-type fields are not checked here.
            if (_pathFindingBehaviour != null && _pathFindingBehaviour as PathFinding1x1DiagonalBehaviour)
            {
                if (!IgnoreCorners)
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour having a PathFinding1x1DiagonalBehaviour Component cannot react properly on corners (IgnoreCorners must be true). Incriminated :" + this.gameObject.name);
                }
                if (_onLines != PathFindingOnObstacleEnum.Force)
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour having a PathFinding1x1DiagonalBehaviour Component cannot react properly on Line (_onLines behaviour must be egal to Force). Incriminated :" + this.gameObject.name);
                }
                if (_onOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onLines == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onStaticCharacters == PathFindingOnObstacleEnum.AttemptNewDirection ||
                    _onStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection)
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that AttemptNewDirection cannot have a PathFinding1x1DiagonalBehaviour Component. Incriminated :" + this.gameObject.name);
                }
            }
        }

    /// <summary>
    /// Called during forecasting with the ground type found, or Unknown when ground types are
    /// ignored or the tile has none. The Stop hook runs for Stop, the Force hook for Force, and
    /// neither runs for AttemptNewDirection.
    /// </summary>
    protected abstract void ForseeStopByOutOfPool(GroundTypeEnum groundType);
    protected abstract void ForseeForceOnOutOfPool(GroundTypeEnum groundType);

    /// <summary>
    /// Take in argument the current move count and return the forseen direction and the coordinates in this argument.
    /// The behaviour determines the next direction according of the current direction and the position in the pool.
    /// It depends directly on inspector behaviours : _onWildWaterGround/_onWaterFloorGround,  IgnoreCorners, OnPool.  
    /// </summary>
    public bool GetForseenCoordinatesAndDirection(int currentMove, GameManager gameManager, out TileCoordinates forseenCoordinates, out DirectionEnum forseenDirection)
    {
        if (IsPoolAware)
        {
            // Corners and lines are looked up once, on the tiles occupied now, not on the target
            // tiles.
            List<TileCoordinates> occupiedTiles = Moveable.GetCurrentOccupiedTiles();
            List<TiledItem> currentCornersOnTiles = new List<TiledItem>();

            if (!IgnoreCorners)
            {
                currentCornersOnTiles = gameManager.GetCurrentPoolCornersOnTilesFromModel(occupiedTiles);
            }

            List<TileCoordinates> forbiddenLineTiles = new List<TileCoordinates>();

            if (BehaviourOnLines != PathFindingOnObstacleEnum.Force)
            {
                List<TiledItem> linesOnTiles = gameManager.GetCurrentPoolLinesOnTilesFromModel(occupiedTiles);
                foreach (TiledItem t in linesOnTiles)
                {
                    forbiddenLineTiles.AddRange(t.GetOccupiedTiles());
                }

                // Tiles the character already stands on are allowed. For example, a line over
                // tiles A and B with the character on A forbids only B.
                forbiddenLineTiles.RemoveAll(t => occupiedTiles.Contains(t));
            }


            DirectionEnum autoForseenDirection = GetAutoNextDirection(currentMove);
            bool attemptNewDirection = true;
            bool isMoveAllowed = false;
            // Holds the raw directions from path finding, before any corner rotation; the loop
            // stops when path finding offers one again.
            List<DirectionEnum> alreadyTriedDirections = new List<DirectionEnum>();
            forseenDirection = DirectionEnum.None;
            // The loop body always runs at least once because the tried list starts empty, so
            // these defaults are always overwritten.
            forseenCoordinates = null;

            while (attemptNewDirection && !alreadyTriedDirections.Contains(autoForseenDirection))
            {
                // Each pass starts as allowed. Any obstacle check can clear it, and an
                // AttemptNewDirection obstacle asks for another pass.
                attemptNewDirection = false;
                isMoveAllowed = true;
                forseenDirection = autoForseenDirection;

                // Only the first corner found is considered. The direction is turned clockwise or
                // counter-clockwise according to how the corner direction compares with it.
                if (!IgnoreCorners && currentCornersOnTiles.Count > 0)
                {
                    var comparison = GameDataHelper.CompareDirection(
                                         GameDataHelper.GetCornerDirectionConsideringFlip(currentCornersOnTiles[0]),
                                         forseenDirection);

                    if (comparison == DirectionComparisonEnum.ClockWise)
                    {
                        forseenDirection = GameDataHelper.TransformDirection(forseenDirection, DirectionComparisonEnum.ClockWise);
                    }
                    else if (comparison == DirectionComparisonEnum.CounterClockWise)
                    {
                        forseenDirection = GameDataHelper.TransformDirection(forseenDirection, DirectionComparisonEnum.CounterClockWise);
                    }
                }

                forseenCoordinates = GetAutoNextCoordinates(currentMove, forseenDirection);

                // No coordinates means path finding gave no offset. The move is refused and, with
                // no retry requested, the loop ends.
                if (forseenCoordinates == null)
                {
                    isMoveAllowed = false;
                }
                else
                {
                    List<TileCoordinates> newOccupiedTiles = Moveable.GetOccupiedTilesAtCoordAndDirection(forseenCoordinates, forseenDirection);

                    if (gameManager.IsOutOfCurrentPoolFromModel(newOccupiedTiles))
                    {
                        GroundTypeEnum newGroundType = GroundTypeEnum.Unknown;
                        PathFindingOnObstacleEnum bahaviourOnOutOfPool = BehaviourOnOutOfPool;

                        // The ground type is read from the first target tile only.
                        if (!IgnoreGroundType && gameManager.TileHasGroundType(newOccupiedTiles[0], out newGroundType))
                        {
                            switch (newGroundType)
                            {
                                case GroundTypeEnum.RaisedGround:
                                    bahaviourOnOutOfPool = _onRaisedGround;
                                    break;
                                case GroundTypeEnum.WildWater:
                                    bahaviourOnOutOfPool = _onWildWaterGround;
                                    break;
                                case GroundTypeEnum.WaterFloor:
                                    bahaviourOnOutOfPool = _onWaterFloorGround;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Force reports through the hook and leaves the move allowed.
                        if (bahaviourOnOutOfPool == PathFindingOnObstacleEnum.Force)
                        {
                            ForseeForceOnOutOfPool(newGroundType);
                        }
                        else
                        {
                            if (bahaviourOnOutOfPool == PathFindingOnObstacleEnum.AttemptNewDirection)
                            {
                                attemptNewDirection = true;
                            }
                            else
                            {
                                ForseeStopByOutOfPool(newGroundType);
                            }
                            isMoveAllowed = false;
                        }
                    }

                    if (BehaviourOnLines != PathFindingOnObstacleEnum.Force)
                    {
                        /// Check line not in character way

                        if ((newOccupiedTiles.Any(t => forbiddenLineTiles.Contains(t))
                            || gameManager.GetCurrentPoolLinesOnTilesFromModel(newOccupiedTiles).GroupBy(a => a).Any(b => b.Count() > 1)))
                        {
                            if (BehaviourOnLines == PathFindingOnObstacleEnum.AttemptNewDirection)
                            {
                                attemptNewDirection = true;
                            }
                            isMoveAllowed = false;
                        }
                    }

                    // Static characters and static floating objects block unless their reaction is
                    // Force.
                    if (BehaviourOnStaticNPCs != PathFindingOnObstacleEnum.Force && gameManager.ExistsStaticNPCsOnTiles(newOccupiedTiles))
                    {
                        if (BehaviourOnStaticNPCs == PathFindingOnObstacleEnum.AttemptNewDirection)
                        {
                            attemptNewDirection = true;
                        }
                        isMoveAllowed = false;
                    }

                    if (BehaviourOnStaticFloatingObjects != PathFindingOnObstacleEnum.Force && gameManager.ExistsStaticPoolObjectsOnTiles(newOccupiedTiles))
                    {
                        if (BehaviourOnStaticFloatingObjects == PathFindingOnObstacleEnum.AttemptNewDirection)
                        {
                            attemptNewDirection = true;
                        }
                        isMoveAllowed = false;
                    }

                    // Recorded only after every check. Example: path finding gives North, a line
                    // blocks it with AttemptNewDirection, and path finding then gives East; an
                    // allowed East returns true, while getting North again ends the loop with
                    // false.
                    alreadyTriedDirections.Add(autoForseenDirection);

                    if (attemptNewDirection)
                    {
                        autoForseenDirection = GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, autoForseenDirection);
                    }
                }
            }

            // Even when false, the out values describe the last direction tried, so callers can
            // still read them.
            return isMoveAllowed;
        }
        else
        {
            // Without pool awareness no obstacle is checked and the move is always reported as
            // allowed.
            forseenDirection = GetAutoNextDirection(currentMove);
            forseenCoordinates = GetAutoNextCoordinates(currentMove, forseenDirection);

            return true;
        }
    }

    /// <summary>
    /// Gets the next char direction depending on the current move.
    /// </summary> 
    protected virtual DirectionEnum GetAutoNextDirection(int currentMove)
    {
        // Without path finding the character keeps going in its current direction.
        if (_pathFindingBehaviour != null)
        {
            return _pathFindingBehaviour.GetAutoNextDirection(currentMove, Moveable.CurrentDirection);
        }
        else
        {
            return Moveable.CurrentDirection;
        }
    }

    protected virtual TileCoordinates GetAutoNextCoordinates(int currentMove, DirectionEnum nextDirection)
    {
        // Precondition: callers must pass a real direction.
        if (nextDirection == DirectionEnum.None)
        {
            throw new System.Exception("GetNextCoordinatesWhenMovingInDirection cannot be called with DirectionEnum equal to None");
        }

        if (_pathFindingBehaviour != null)
        {
            bool isNextMoveInDifferentDirection;
            // Path finding returns an offset that is added to the current coordinates; null passes
            // through to mean no move.
            var nextCoords = _pathFindingBehaviour.GetTransformationToGoToNextDirection(Moveable.CurrentDirection, nextDirection, out isNextMoveInDifferentDirection, false);

            if (nextCoords != null)
            {
                return Moveable.CurrentCoordinates + nextCoords;
            }
            else
            {
                return null;
            }
        }
        else
        {
            // Without path finding, GameDataHelper derives the next coordinates from the current
            // ones and the direction.
            return GameDataHelper.TransformCoordinates(Moveable.CurrentCoordinates, nextDirection);
        }
    }

    protected virtual DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
    {
        if (IsPoolAware)
        {
            // Reached only through AttemptNewDirection, which the consistency check ties to having
            // a path finding component.
            return _pathFindingBehaviour.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
        }
        else
        {
            throw new System.Exception("GetAutoNextDirectionWhenFailedToMoveInDirection cannot be called when the Moveable behaviour is not aware of the Pool");
        }
    }
}
