using System.Collections.Generic;

/// <summary>
/// A piece that stands on tiles and can move: where it is, where it faces and which tiles it covers.
/// </summary>
public interface IMoveable
{
    TileCoordinates CurrentCoordinates { get; }
    DirectionEnum CurrentDirection { get; }

    List<TileCoordinates> GetCurrentOccupiedTiles();
    List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates coords, DirectionEnum direction);
}
