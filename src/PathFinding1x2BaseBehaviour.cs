public class PathFinding1x2BaseBehaviour : PathFindingBaseBehaviour
{
	public int PreviousDirRotationFactor;

	public int NextDirRotationFactor;

	/// <summary>
	/// Straight or reverse moves use the base one-tile step; quarter turns get an offset for a
	/// two-tile piece.
	/// </summary>
	public override TileCoordinates GetTransformationToGoToNextDirection(DirectionEnum currentDirection, DirectionEnum nextDirection, out bool existsAlternative, bool forceAlternative)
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
		// With a positive factor the caller may ask again with forceAlternative, which lowers the
		// factor by one.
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
			// Example: factor 1, next factor 0, turning clockwise to Up gives (0,0);
			// counter-clockwise gives (1,0).
			item = new TileCoordinates(1 - num, NextDirRotationFactor);
			item2 = new TileCoordinates(num, NextDirRotationFactor);
			break;
		case DirectionEnum.Left:
			item = new TileCoordinates(-1 - NextDirRotationFactor, 1 - num);
			item2 = new TileCoordinates(-1 - NextDirRotationFactor, num);
			break;
		case DirectionEnum.Down:
			item = new TileCoordinates(num, -1 - NextDirRotationFactor);
			item2 = new TileCoordinates(1 - num, -1 - NextDirRotationFactor);
			break;
		case DirectionEnum.Right:
			item = new TileCoordinates(NextDirRotationFactor, num);
			item2 = new TileCoordinates(NextDirRotationFactor, 1 - num);
			break;
		}
		if (directionComparisonEnum == DirectionComparisonEnum.ClockWise)
		{
			return item;
		}
		return item2;
	}
}
