/*
 * Makes a diagonal move on every other path-finding step, toggling an index that EndPathFinding
 * flips between 1 and 0.
 */
using System;
using UnityEngine;

public class PathFinding1x1DiagonalBehaviour : PathFindingBaseBehaviour
{
	public bool IsClockwise = true;

	[HideInInspector]
	[SerializeField]
	private int _currentPathFindingIndex = 1;

	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
	{
		// The index starts at 1, so calls return null until EndPathFinding has run once. At 0, the
		// result is one step toward nextDirection followed by one step in that direction rotated a
		// quarter turn.
		if (_currentPathFindingIndex == 0)
		{
			existsAlternative = false;
			TileCoordinates origin = new TileCoordinates(0, 0);
			return GameDataHelper.TransformCoordinates(GameDataHelper.TransformCoordinates(origin, nextDirection), GameDataHelper.TransformDirection(nextDirection, (!IsClockwise) ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise));
		}
		existsAlternative = false;
		return null;
	}

	public override DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
	{
		// This component cannot be combined with a behaviour that picks a new direction after a
		// failed move.
		throw new Exception("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that AttemptNewDirection cannot have a PathFinding1x1DiagonalBehaviour Component. Incriminated :" + gameObject.name);
	}

	public override void EndPathFinding()
	{
		_currentPathFindingIndex++;
		if (_currentPathFindingIndex > 1)
		{
			_currentPathFindingIndex = 0;
		}
	}
}
