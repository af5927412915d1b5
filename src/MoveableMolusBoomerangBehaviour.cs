/*
 * Moves the boomerang along a fixed loop of 13 steps laid out relative to its launch heading. When
 * the pool controller is set, every world offset in the table is rotated by how the starting
 * direction compares to Up, and the rotated list is stored. Each automatic move takes its turn
 * from _directionTransforms and its tile offset from that list, both at the same shared index.
 * EndMove then advances the index, wrapping to 0, and after four completed moves drops the item's
 * moves per turn to 3. The animation slides and turns the whole GlobalTransform.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Behaviour controlling the movement of the moveable molus Boomerang
/// </summary>
public class MoveableMolusBoomerangBehaviour : MoveableDepopablePoolObjectBehaviour
{


    #region Movement settings

    /// <summary>
    /// Reference direction for transform compared to the world Up direction
    /// </summary>
    private DirectionEnum _referenceDirectionForTransforms = DirectionEnum.Up;

    /// <summary>
    /// Coordinates transform from world reference to Up
    /// </summary>
    private DirectionEnum[] _worldCoordinatesTransforms = new DirectionEnum[]
        {
             DirectionEnum.Up,
             DirectionEnum.UpRight,
             DirectionEnum.UpRight,
             DirectionEnum.Up,
             DirectionEnum.Up,
             DirectionEnum.UpLeft,
             DirectionEnum.Left,
             DirectionEnum.Left,
             DirectionEnum.DownLeft,
             DirectionEnum.Down,
             DirectionEnum.Down,
             DirectionEnum.DownRight,
             DirectionEnum.DownRight,
        };
        
    /// <summary>
    /// Transformation for directions at eaxh move
    /// </summary>
    private DirectionComparisonEnum[] _directionTransforms = new DirectionComparisonEnum[]
        {
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.ClockWise,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.Same,
            DirectionComparisonEnum.CounterClockWise,
            DirectionComparisonEnum.ClockWise,
        };

    /// <summary>
    /// Current index of the transform used
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int _currentBoomerangIndex = 0;

    /// <summary>
    /// Transform for directions of compared world coordintes
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<DirectionEnum> _comparedWorldCoordinatesTransforms = null;

    /// <summary>
    /// The base call comes first, and the heading read afterwards is whatever the controller
    /// reports at that point.
    /// </summary>
    public override void SetPoolObjectController(PoolObjectController controller)
    {
        base.SetPoolObjectController(controller);

        // If this yields ClockWise, ReferenceTransformDirection maps Up to Right and UpRight to
        // Right|Down, so the whole loop turns a quarter to the right.
        DirectionComparisonEnum comp = GameDataHelper.CompareDirection(_referenceDirectionForTransforms, _moveableController.CurrentDirection);

        // Each call builds a fresh list rather than appending to the old one, so setting the
        // object up again gives a path that matches its new heading.
        _comparedWorldCoordinatesTransforms = new List<DirectionEnum>();
        foreach (DirectionEnum worldCoordinatesTransform in _worldCoordinatesTransforms)
        {
            _comparedWorldCoordinatesTransforms.Add(ReferenceTransformDirection(worldCoordinatesTransform, comp));
        }
    }

    protected override DirectionEnum GetAutoNextDirection(int currentMove)
    {
        // Turns the current heading by the table entry at the current index. For example, index 0
        // keeps the heading and index 1 turns it ClockWise; currentMove is not used.
        return GameDataHelper.TransformDirection(Moveable.CurrentDirection, _directionTransforms[_currentBoomerangIndex]);
    }

    protected override TileCoordinates GetAutoNextCoordinates(int currentMove, DirectionEnum nextDirection)
    {
        // Steps by the rotated offset at the same index and ignores nextDirection. Both lookups
        // read the index before EndMove moves it on.
        return WorldTransformCoordinates(Moveable.CurrentCoordinates, _comparedWorldCoordinatesTransforms[_currentBoomerangIndex]);
    }

    #endregion


    #region Movement Execution {

    public override void EndMove()
    {
        _currentBoomerangIndex++;
        // Wraps after the last entry: index 12 becomes 13 and is reset to 0. The bound comes from
        // _directionTransforms.Length, so both tables and the rotated list must keep the same
        // length of 13.
        if (_currentBoomerangIndex >= _directionTransforms.Length)
        {
            _currentBoomerangIndex = 0;
        }

        // Fires only while the completed-move count reads exactly 4 here. Within this class
        // nothing sets NbMovesPerTurn back afterwards.
        if (MoveableController.NbCompletedMoves == 4)
        {
            MoveableController.Item.NbMovesPerTurn = 3;
        }

        // The index and moves per turn are updated before the base EndMove runs.
        base.EndMove();
    }

    /// <summary>
    /// There are no sprite frames or scale pulse here: the global transform alone slides and turns,
    /// so the whole object rotates.
    /// </summary>
    protected override IEnumerator DoWaitAnimationMoveToForseen(GameView gameView)
    {
        MoveableController.GlobalTransform.DOKill();

        gameView.SoundManager.PlayBoomerangSound();

        Vector3 forseenPosition = GameDataHelper.GetTiledItemPositionAtCoordAndDirection(
             MoveableController.Item.Width,
             MoveableController.Item.Height,
             MoveableController.ForseenCoordinates,
             MoveableController.ForseenDirection
            );
        Tween moveTween = MoveableController.GlobalTransform.DOLocalMove(forseenPosition, MoveDuration)
                                    .SetEase(Ease.InOutExpo)
            ;

        DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(MoveableController.ForseenDirection, MoveableController.Item.Direction);
        if (comparison != DirectionComparisonEnum.Same)
        {
            float rotateDuration = Rotate90Duration;
            if (comparison == DirectionComparisonEnum.Reverse)
            {
                rotateDuration = Rotate180Duration;
            }
            Tween rotateTween;
            // Uses absolute angles: Left 90, Right -90, Down 180, otherwise 0.
            switch (MoveableController.ForseenDirection)
            {
                case DirectionEnum.Left:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 90), rotateDuration);
                    break;
                case DirectionEnum.Right:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, -90), rotateDuration);
                    break;
                case DirectionEnum.Down:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 180), rotateDuration);
                    break;
                default:
                    rotateTween = MoveableController.GlobalTransform.DORotate(new Vector3(0, 0, 0), rotateDuration);
                    break;
            }
            yield return rotateTween.WaitForCompletion();
        }
        yield return moveTween.WaitForCompletion();
    }

    /// <summary>
    /// Adds one unit step for each flag present: Up (0,1), Down (0,-1), Left (-1,0), Right (1,0).
    /// DownLeft from (4,2) gives (3,1), and UpRight adds (1,1). None, or Up together with Down,
    /// adds nothing.
    /// </summary>
    public TileCoordinates WorldTransformCoordinates(TileCoordinates previousCoordinates, DirectionEnum transformation)
    {
        TileCoordinates result = new TileCoordinates(0, 0);
        if (transformation.HasFlag(DirectionEnum.Up))
        {
            result = result + new TileCoordinates(0, 1);
        }
        if (transformation.HasFlag(DirectionEnum.Down))
        {
            result = result + new TileCoordinates(0, -1);
        }
        if (transformation.HasFlag(DirectionEnum.Left))
        {
            result = result + new TileCoordinates(-1, 0);
        }
        if (transformation.HasFlag(DirectionEnum.Right))
        {
            result = result + new TileCoordinates(1, 0);
        }

        return previousCoordinates + result;
    }

    /// <summary>
    /// Rotates each flag on its own and ORs the results, so diagonals stay diagonal. UpRight turned
    /// ClockWise gives Right|Down, and Reverse gives Down|Left. Same returns the input untouched,
    /// while any other comparison value or a None input yields None.
    /// </summary>
    public DirectionEnum ReferenceTransformDirection(DirectionEnum previousDirection, DirectionComparisonEnum comparedTransform)
    {
        if (comparedTransform == DirectionComparisonEnum.Same)
        {
            return previousDirection;
        }
        // Starts empty, so each flag that matches contributes exactly one rotated flag.
        DirectionEnum result = DirectionEnum.None;
        if (previousDirection.HasFlag(DirectionEnum.Up))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                result |= DirectionEnum.Down;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                result |= DirectionEnum.Right;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                result |= DirectionEnum.Left;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Down))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                result |= DirectionEnum.Up;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                result |= DirectionEnum.Left;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                result |= DirectionEnum.Right;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Left))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                result |= DirectionEnum.Right;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                result |= DirectionEnum.Up;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                result |= DirectionEnum.Down;
            }
        }
        if (previousDirection.HasFlag(DirectionEnum.Right))
        {
            if (comparedTransform == DirectionComparisonEnum.Reverse)
            {
                result |= DirectionEnum.Left;
            }
            else if (comparedTransform == DirectionComparisonEnum.ClockWise)
            {
                result |= DirectionEnum.Down;
            }
            else if (comparedTransform == DirectionComparisonEnum.CounterClockWise)
            {
                result |= DirectionEnum.Up;
            }
        }

        return result;
    }

    #endregion // Movement execution
}
