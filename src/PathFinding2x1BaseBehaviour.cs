/// <summary>
/// Gives the tile offset a 2x1 mover needs to turn toward a new direction, while straight moves and
/// reversals use the base one-step offset. It uses the same factor rules as the 1x2 version but
/// different offset tables. A positive PreviousDirRotationFactor reports an alternative, and
/// forceAlternative takes it by lowering the factor by one. For example, a turn to Right with both
/// factors 0 gives (1,-1) clockwise and (1,0) counter-clockwise. With PreviousDirRotationFactor 1
/// and no forcing, it gives (1,0) clockwise and (1,-1) counter-clockwise.
/// </summary>
public class PathFinding2x1BaseBehaviour : PathFindingBaseBehaviour
{
	public int PreviousDirRotationFactor;

	public int NextDirRotationFactor;

	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
	{
		DirectionComparisonEnum comparison = GameDataHelper.CompareDirection(currentDirection, nextDirection);
		if (comparison == DirectionComparisonEnum.Same || comparison == DirectionComparisonEnum.Reverse)
		{
			return base.GetTransformationToGoToNextDirection(currentDirection, nextDirection, out existsAlternative, forceAlternative);
		}
		TileCoordinates clockWiseOffset = new TileCoordinates();
		TileCoordinates counterClockWiseOffset = new TileCoordinates();
		int rotationFactor = PreviousDirRotationFactor;
		existsAlternative = false;
		if (rotationFactor > 0)
		{
			if (forceAlternative)
			{
				rotationFactor--;
			}
			else
			{
				existsAlternative = true;
			}
		}
		switch (nextDirection)
		{
		case DirectionEnum.Up:
			clockWiseOffset = new TileCoordinates(0 - rotationFactor, 1 + NextDirRotationFactor);
			counterClockWiseOffset = new TileCoordinates(-1 + rotationFactor, 1 + NextDirRotationFactor);
			break;
		case DirectionEnum.Left:
			clockWiseOffset = new TileCoordinates(0 - NextDirRotationFactor, 0 - rotationFactor);
			counterClockWiseOffset = new TileCoordinates(0 - NextDirRotationFactor, -1 + rotationFactor);
			break;
		case DirectionEnum.Down:
			clockWiseOffset = new TileCoordinates(-1 + rotationFactor, 0 - NextDirRotationFactor);
			counterClockWiseOffset = new TileCoordinates(0 - rotationFactor, 0 - NextDirRotationFactor);
			break;
		case DirectionEnum.Right:
			clockWiseOffset = new TileCoordinates(1 + NextDirRotationFactor, -1 + rotationFactor);
			counterClockWiseOffset = new TileCoordinates(1 + NextDirRotationFactor, 0 - rotationFactor);
			break;
		}
		if (comparison == DirectionComparisonEnum.ClockWise)
		{
			return clockWiseOffset;
		}
		return counterClockWiseOffset;
	}
}
