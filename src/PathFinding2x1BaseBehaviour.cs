public class PathFinding2x1BaseBehaviour : PathFindingBaseBehaviour
{
	public int PreviousDirRotationFactor;

	public int NextDirRotationFactor;

	/// <summary>
	/// Same scheme as the 1x2 pattern with offsets for the other orientation.
	/// </summary>
	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative = false)
	{
		DirectionComparisonEnum directionComparisonEnum = GameDataHelper.CompareDirection(currentDirection, nextDirection);
		if (directionComparisonEnum == DirectionComparisonEnum.Same || directionComparisonEnum == DirectionComparisonEnum.Reverse)
		{
			return base.GetTransformationToGoToNextDirection(currentDirection, nextDirection, out existsAlternative, forceAlternative);
		}
		TileCoordinates item = new TileCoordinates();
		TileCoordinates item2 = new TileCoordinates();
		int num = PreviousDirRotationFactor;
		existsAlternative = false;
		if (num > 0)
		{
			if (forceAlternative)
			{
				num--;
			}
			else
			{
				existsAlternative = true;
			}
		}
		switch (nextDirection)
		{
		case DirectionEnum.Up:
			// Example: factor 0, next factor 0, turning clockwise to Up gives (0,1);
			// counter-clockwise gives (-1,1).
			item = new TileCoordinates(0 - num, 1 + NextDirRotationFactor);
			item2 = new TileCoordinates(-1 + num, 1 + NextDirRotationFactor);
			break;
		case DirectionEnum.Left:
			item = new TileCoordinates(0 - NextDirRotationFactor, 0 - num);
			item2 = new TileCoordinates(0 - NextDirRotationFactor, -1 + num);
			break;
		case DirectionEnum.Down:
			item = new TileCoordinates(-1 + num, 0 - NextDirRotationFactor);
			item2 = new TileCoordinates(0 - num, 0 - NextDirRotationFactor);
			break;
		case DirectionEnum.Right:
			item = new TileCoordinates(1 + NextDirRotationFactor, -1 + num);
			item2 = new TileCoordinates(1 + NextDirRotationFactor, 0 - num);
			break;
		}
		if (directionComparisonEnum == DirectionComparisonEnum.ClockWise)
		{
			return item;
		}
		return item2;
	}
}
