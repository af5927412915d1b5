/// <summary>
/// Gives the tile offset a 1x2 mover needs to turn toward a new direction, while straight moves and
/// reversals use the base one-step offset. PreviousDirRotationFactor and NextDirRotationFactor
/// shift the pivot. A positive PreviousDirRotationFactor offers an alternative offset through
/// existsAlternative, and asking for that alternative with forceAlternative lowers the factor by
/// one. For example, for a clockwise turn to Up with factors 1 and 0, the offset is (0,0), and when
/// the alternative is forced it is (1,0). A counter-clockwise turn to Up gives (1,0).
/// </summary>
public class PathFinding1x2BaseBehaviour : PathFindingBaseBehaviour
{
	public int PreviousDirRotationFactor;

	public int NextDirRotationFactor;

	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative)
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
		// When the caller forces the alternative, existsAlternative stays false, so no further
		// alternative is offered.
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
			clockWiseOffset = new TileCoordinates(1 - rotationFactor, NextDirRotationFactor);
			counterClockWiseOffset = new TileCoordinates(rotationFactor, NextDirRotationFactor);
			break;
		case DirectionEnum.Left:
			clockWiseOffset = new TileCoordinates(-1 - NextDirRotationFactor, 1 - rotationFactor);
			counterClockWiseOffset = new TileCoordinates(-1 - NextDirRotationFactor, rotationFactor);
			break;
		case DirectionEnum.Down:
			clockWiseOffset = new TileCoordinates(rotationFactor, -1 - NextDirRotationFactor);
			counterClockWiseOffset = new TileCoordinates(1 - rotationFactor, -1 - NextDirRotationFactor);
			break;
		case DirectionEnum.Right:
			clockWiseOffset = new TileCoordinates(NextDirRotationFactor, rotationFactor);
			counterClockWiseOffset = new TileCoordinates(NextDirRotationFactor, 1 - rotationFactor);
			break;
		}
		if (comparison == DirectionComparisonEnum.ClockWise)
		{
			return clockWiseOffset;
		}
		return counterClockWiseOffset;
	}
}
