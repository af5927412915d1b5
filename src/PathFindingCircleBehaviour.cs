/*
 * Turns a quarter turn, clockwise or counter-clockwise, whenever a counter reaches radius.
 * EndPathFinding cycles the counter from 0 to radius, so with radius 2 the counter goes 0, 1, 2,
 * 0, and a turn falls on every third step. When CircleOnObstacle is set, a failed move also
 * rotates instead of reversing.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[DisallowMultipleComponent]
public class PathFindingCircleBehaviour : PathFindingBaseBehaviour
{
	[HideInInspector]
	[SerializeField]
	private int _currentPathFindingIndex;

	public int radius;

	public bool ClockWise = true;

	public bool CircleOnObstacle = true;

	public override DirectionEnum GetAutoNextDirection(int currentMove, DirectionEnum currentDirection)
	{
		if (_currentPathFindingIndex == radius)
		{
			return GameDataHelper.TransformDirection(currentDirection, (!ClockWise) ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
		}
		return base.GetAutoNextDirection(currentMove, currentDirection);
	}

	public override DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
	{
		if (CircleOnObstacle)
		{
			return GameDataHelper.TransformDirection(failedDirection, (!ClockWise) ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
		}
		return base.GetAutoNextDirectionWhenFailedToMoveInDirection(currentMove, failedDirection);
	}

	public override void EndPathFinding()
	{
		_currentPathFindingIndex++;
		if (_currentPathFindingIndex > radius)
		{
			_currentPathFindingIndex = 0;
		}
	}
}
