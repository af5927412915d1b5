/*
 * Allows a move only on every other path-finding step, and the skipped steps return null.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[DisallowMultipleComponent]
public class PathFindingAlternateBehaviour : PathFindingBaseBehaviour
{
	[HideInInspector]
	[SerializeField]
	private int _currentPathFindingIndex = 1;

	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
	{
		if (_currentPathFindingIndex == 0)
		{
			return base.GetTransformationToGoToNextDirection(currentDirection, nextDirection, out existsAlternative, forceAlternative);
		}
		existsAlternative = false;
		return null;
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
