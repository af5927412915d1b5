/*
 * A BaseItem placed on the tile grid, with an anchor position, a facing, a flip flag and a
 * footprint size in tiles. GetOccupiedTiles passes these values to GameDataHelper to get every
 * tile the item covers. The copy constructor, used by subclasses such as PoolObject and Portal,
 * copies each value, so the copy holds the same Coordinates object as its source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a tile with a direction : either a tile defined in tiledItems, either a solid item
/// </summary>
public class TiledItem : BaseItem
{
    public TileCoordinates Coordinates { get; set; }

    public DirectionEnum Direction { get; set; }

    public bool IsFlipped { get; set; }

    public int Width { get; set; }
    public int Height { get; set; }

    public TiledItem() : base()
    {
    }

    public TiledItem(Entity entity, string spriteName, TileCoordinates coords, int width = 1, int height = 1,
                     DirectionEnum direction = DirectionEnum.None, bool isFlipped = false)
                     : base(entity, spriteName, 0)
    {
        Coordinates = coords;
        Direction = direction;
        IsFlipped = isFlipped;
        Width = width;
        Height = height;
    }

    protected TiledItem(TiledItem copyItem) : base(copyItem)

    {
        Coordinates = copyItem.Coordinates;
        Direction = copyItem.Direction;
        IsFlipped = copyItem.IsFlipped;
        Width = copyItem.Width;
        Height = copyItem.Height;
    }

    /// <summary>
    /// Changes only the footprint, which the constructor sets to 1 by 1 unless told otherwise;
    /// position, direction and flip stay as they are.
    /// </summary>
    public void LoadTiledItemValues(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public List<TileCoordinates> GetOccupiedTiles()
    {
        return GameDataHelper.GetOccupiedTilesAtCoordAndDirection(Coordinates, Width, Height, Direction);
    }

    public override string ToString()
    {
        return this.Coordinates.ToString() + " " + this.Entity.Prefab.name;
    }
}
