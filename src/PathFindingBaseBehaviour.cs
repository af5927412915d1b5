/*
 * Defines the default path finding: one step toward nextDirection, keep the current direction, and
 * turn around after a failed move. Subclasses override the parts they change.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[DisallowMultipleComponent]
public class PathFindingBaseBehaviour : MonoBehaviour
{
	public virtual TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
	{
		existsAlternative = false;
		// The offset of one step toward nextDirection, measured from the origin.
		return GameDataHelper.TransformCoordinates(new TileCoordinates(0, 0), nextDirection);
	}

	public virtual DirectionEnum GetAutoNextDirection(int currentMove, DirectionEnum currentDirection)
	{
		return currentDirection;
	}

	public virtual DirectionEnum GetAutoNextDirectionWhenFailedToMoveInDirection(int currentMove, DirectionEnum failedDirection)
	{
		return GameDataHelper.TransformDirection(failedDirection, DirectionComparisonEnum.Reverse);
	}

	/// <summary>
	/// Does nothing here; subclasses advance their step counters in it.
	/// </summary>
	public virtual void EndPathFinding()
	{
	}
}
