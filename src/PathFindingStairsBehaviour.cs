/*
 * Moves in a staircase by turning at every Step-th path-finding step, alternating between
 * clockwise and counter-clockwise turns. The index starts at -1, so with Step 2 the first cycle
 * counts -1, 0, 1, 2 before the first turn, and later cycles count 0, 1, 2.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[DisallowMultipleComponent]
public class PathFindingStairsBehaviour : PathFindingBaseBehaviour
{
	[HideInInspector]
	[SerializeField]
	private int _currentPathFindingIndex = -1;

	[HideInInspector]
	[SerializeField]
	private DirectionComparisonEnum _lastDirectionChange;

	public int Step;

	public bool StartClockWise = true;

	public bool StairOnObstacle = true;

	/// <summary>
	/// The turn direction alternates on each turn. With StartClockWise set, the seed is
	/// CounterClockWise, the flip that follows makes the first turn ClockWise, and later turns go
	/// counter-clockwise, clockwise and so on.
	/// </summary>
	public override DirectionEnum GetAutoNextDirection(int currentMove, DirectionEnum currentDirection)
	{
		if (_currentPathFindingIndex == Step)
		{
			if (_lastDirectionChange == DirectionComparisonEnum.Same)
			{
				_lastDirectionChange = (StartClockWise ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
			}
			_lastDirectionChange = ((_lastDirectionChange != DirectionComparisonEnum.CounterClockWise) ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
			return GameDataHelper.TransformDirection(currentDirection, _lastDirectionChange);
		}
		return base.GetAutoNextDirection(currentMove, currentDirection);
	}

	public override DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
	{
		// Flips the alternation so the next turn goes the other way, and reverses the direction of
		// the failed move.
		if (StairOnObstacle)
		{
			if (_lastDirectionChange == DirectionComparisonEnum.Same)
			{
				_lastDirectionChange = (StartClockWise ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
			}
			_lastDirectionChange = ((_lastDirectionChange != DirectionComparisonEnum.CounterClockWise) ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
			return GameDataHelper.TransformDirection(failedDirection, DirectionComparisonEnum.Reverse);
		}
		return base.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
	}

	public override void EndPathFinding()
	{
		_currentPathFindingIndex++;
		if (_currentPathFindingIndex > Step)
		{
			_currentPathFindingIndex = 0;
		}
	}
}
