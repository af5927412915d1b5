using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game-wide helpers: display numbers, screen and time checks, achievements per chapter, and the
/// rules of the tile grid (steps, turns, occupied tiles, positions and target areas).
/// Tile (x, y) counts from the map's bottom-left tile; Up is y + 1 and Right is x + 1.
/// </summary>
public static class GameDataHelper
{
    #region Constants

    /// <summary>
    /// The day NbMinutesSinceReferenceDay counts from.
    /// </summary>
    private static readonly DateTime ReferenceDay = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static readonly int[] RomanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] RomanSymbols = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    #endregion

    #region Display, screen and time

    /// <summary>
    /// The number in Roman numerals, e.g. 4 gives "IV" and 14 gives "XIV".
    /// </summary>
    public static string ToRoman(int number)
    {
        string roman = "";
        for (int i = 0; i < RomanValues.Length; i++)
        {
            while (number >= RomanValues[i])
            {
                roman += RomanSymbols[i];
                number -= RomanValues[i];
            }
        }
        return roman;
    }

    /// <summary>
    /// True when the screen is wider (width / height) than Settings.MaximumScreenRatioBeforeScaling.
    /// </summary>
    public static bool IsLargeScreen
    {
        get
        {
            return (float)Screen.width / Screen.height > ScriptableObjectsManager.Settings.MaximumScreenRatioBeforeScaling;
        }
    }

    /// <summary>
    /// Minutes elapsed since a fixed reference day, to compare moments across sessions.
    /// </summary>
    public static double NbMinutesSinceReferenceDay
    {
        get
        {
            return (DateTime.UtcNow - ReferenceDay).TotalMinutes;
        }
    }

    /// <summary>
    /// URL of a file under StreamingAssets/folder, for WWW to read.
    /// </summary>
    public static string GetStreamingAssetFilepath(string folder, string filename)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, folder, filename);
    }

    #endregion

    #region Achievements

    /// <summary>
    /// The "every swim-out goal of the chapter" achievement, or null for a chapter without one.
    /// </summary>
    public static AchievementEnum? GetAllSwimOutAchievementEnumForChapter(int chapterNumber)
    {
        switch (chapterNumber)
        {
            case 1:
                return AchievementEnum.All_SwimOuts_Chapter_1;
            case 2:
                return AchievementEnum.All_SwimOuts_Chapter_2;
            case 3:
                return AchievementEnum.All_SwimOuts_Chapter_3;
            default:
                return null;
        }
    }

    /// <summary>
    /// The "every goal of the chapter" achievement, or null for a chapter without one.
    /// </summary>
    public static AchievementEnum? GetAllGoalAchievementEnumForChapter(int chapterNumber)
    {
        switch (chapterNumber)
        {
            case 1:
                return AchievementEnum.All_Objectives_Chapter_1;
            case 2:
                return AchievementEnum.All_Objectives_Chapter_2;
            case 3:
                return AchievementEnum.All_Objectives_Chapter_3;
            default:
                return null;
        }
    }

    #endregion

    #region Directions

    /// <summary>
    /// The coordinates one tile away in the given direction (a new instance); None gives a copy.
    /// </summary>
    public static TileCoordinates TransformCoordinates(TileCoordinates coordinates, DirectionEnum direction)
    {
        switch (direction)
        {
            case DirectionEnum.Up:
                return new TileCoordinates(coordinates.x, coordinates.y + 1);
            case DirectionEnum.Down:
                return new TileCoordinates(coordinates.x, coordinates.y - 1);
            case DirectionEnum.Left:
                return new TileCoordinates(coordinates.x - 1, coordinates.y);
            case DirectionEnum.Right:
                return new TileCoordinates(coordinates.x + 1, coordinates.y);
            default:
                return coordinates.Copy();
        }
    }

    /// <summary>
    /// The direction turned as told: ClockWise goes Up, Right, Down, Left. None stays None.
    /// </summary>
    public static DirectionEnum TransformDirection(DirectionEnum direction, DirectionComparisonEnum transformation)
    {
        switch (transformation)
        {
            case DirectionComparisonEnum.Reverse:
                return TransformDirection(TransformDirection(direction, DirectionComparisonEnum.ClockWise), DirectionComparisonEnum.ClockWise);
            case DirectionComparisonEnum.ClockWise:
                switch (direction)
                {
                    case DirectionEnum.Up:
                        return DirectionEnum.Right;
                    case DirectionEnum.Right:
                        return DirectionEnum.Down;
                    case DirectionEnum.Down:
                        return DirectionEnum.Left;
                    case DirectionEnum.Left:
                        return DirectionEnum.Up;
                    default:
                        return direction;
                }
            case DirectionComparisonEnum.CounterClockWise:
                return TransformDirection(TransformDirection(direction, DirectionComparisonEnum.Reverse), DirectionComparisonEnum.ClockWise);
            default:
                return direction;
        }
    }

    /// <summary>
    /// The turn that takes direction "from" to direction "to". Example: (Up, Right) gives ClockWise.
    /// </summary>
    public static DirectionComparisonEnum CompareDirection(DirectionEnum from, DirectionEnum to)
    {
        foreach (DirectionComparisonEnum comparison in new[] { DirectionComparisonEnum.Same, DirectionComparisonEnum.Reverse, DirectionComparisonEnum.ClockWise, DirectionComparisonEnum.CounterClockWise })
        {
            if (TransformDirection(from, comparison) == to)
            {
                return comparison;
            }
        }

        throw new ArgumentException("Cannot compare direction " + from + " with " + to);
    }

    public static bool IsHorizontal(DirectionEnum direction)
    {
        return direction == DirectionEnum.Left || direction == DirectionEnum.Right;
    }

    public static bool IsVertical(DirectionEnum direction)
    {
        return direction == DirectionEnum.Up || direction == DirectionEnum.Down;
    }

    /// <summary>
    /// The direction a corner turns movers by. Its sprite's own direction is along its local x
    /// axis, so it is the item's direction turned a quarter clockwise, or counter-clockwise when the
    /// sprite is mirrored.
    /// </summary>
    public static DirectionEnum GetCornerDirectionConsideringFlip(TiledItem corner)
    {
        return TransformDirection(corner.Direction, corner.IsFlipped ? DirectionComparisonEnum.CounterClockWise : DirectionComparisonEnum.ClockWise);
    }

    /// <summary>
    /// Z rotation of an item's sprite drawn facing Up: Up 0, Left 90, Right -90, Down 180.
    /// </summary>
    public static Quaternion GetDefaultRotationFromDirection(DirectionEnum direction)
    {
        switch (direction)
        {
            case DirectionEnum.Left:
                return Quaternion.Euler(0f, 0f, 90f);
            case DirectionEnum.Right:
                return Quaternion.Euler(0f, 0f, -90f);
            case DirectionEnum.Down:
                return Quaternion.Euler(0f, 0f, 180f);
            default:
                return Quaternion.Euler(0f, 0f, 0f);
        }
    }

    #endregion

    #region Occupied tiles and positions

    /// <summary>
    /// Tiles covered by a width x height item whose bottom-left tile is at coordinates. Height runs
    /// along the facing axis: facing Up or Down the item is width tiles wide and height tiles tall,
    /// facing Left or Right it is height wide and width tall. The bottom-left tile comes first.
    /// Example: a 1x2 item at (2,3) facing Right covers (2,3) and (3,3).
    /// </summary>
    public static List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates coordinates, int width, int height, DirectionEnum direction)
    {
        int columns;
        int rows;
        GetSizeOnGrid(width, height, direction, out columns, out rows);
        List<TileCoordinates> tiles = new List<TileCoordinates>();
        for (int dx = 0; dx < columns; dx++)
        {
            for (int dy = 0; dy < rows; dy++)
            {
                tiles.Add(new TileCoordinates(coordinates.x + dx, coordinates.y + dy));
            }
        }
        return tiles;
    }

    /// <summary>
    /// Local position of the centre of a tile: the map's bottom-left corner is the origin and a
    /// tile is Settings.TileSize.
    /// </summary>
    public static Vector3 GetPositionFromTileCoordinates(TileCoordinates coordinates)
    {
        return GetTiledItemPositionAtCoordAndDirection(1, 1, coordinates, DirectionEnum.Up);
    }

    public static Vector3 GetPositionFromTiledItem(TiledItem item)
    {
        return GetTiledItemPositionAtCoordAndDirection(item.Width, item.Height, item.Coordinates, item.Direction);
    }

    /// <summary>
    /// Local position of the centre of the tiles such an item covers, where its sprite (pivot at the
    /// centre) is placed. Example: with 180 x 180 tiles, a 1x2 item at (2,3) facing Right is at
    /// (540, 630).
    /// </summary>
    public static Vector3 GetTiledItemPositionAtCoordAndDirection(int width, int height, TileCoordinates coordinates, DirectionEnum direction)
    {
        int columns;
        int rows;
        GetSizeOnGrid(width, height, direction, out columns, out rows);
        Vector2 tileSize = ScriptableObjectsManager.Settings.TileSize;
        return new Vector3((coordinates.x + columns / 2f) * tileSize.x, (coordinates.y + rows / 2f) * tileSize.y, 0f);
    }

    /// <summary>
    /// True when the two lists share a tile.
    /// </summary>
    public static bool ExistsAreaIntersection(List<TileCoordinates> area1, List<TileCoordinates> area2)
    {
        return area1.Any(tile => area2.Contains(tile));
    }

    /// <summary>
    /// Columns and rows an item covers on the grid.
    /// </summary>
    private static void GetSizeOnGrid(int width, int height, DirectionEnum direction, out int columns, out int rows)
    {
        columns = IsHorizontal(direction) ? height : width;
        rows = IsHorizontal(direction) ? width : height;
    }

    #endregion

    #region Areas

    /// <summary>
    /// Tiles at most radius away (straight-line distance), centre included.
    /// </summary>
    public static List<TileCoordinates> GetCircleCoordsAround(TileCoordinates center, int radius)
    {
        List<TileCoordinates> area = new List<TileCoordinates>();
        for (int dx = -radius; dx <= radius; dx++)
        {
            for (int dy = -radius; dy <= radius; dy++)
            {
                if (dx * dx + dy * dy <= radius * radius)
                {
                    area.Add(new TileCoordinates(center.x + dx, center.y + dy));
                }
            }
        }
        return area;
    }

    /// <summary>
    /// Tiles of the (2 * radius + 1) square around the centre, centre included.
    /// </summary>
    public static List<TileCoordinates> GetSquareCoordsAround(TileCoordinates center, int radius)
    {
        List<TileCoordinates> area = new List<TileCoordinates>();
        for (int dx = -radius; dx <= radius; dx++)
        {
            for (int dy = -radius; dy <= radius; dy++)
            {
                area.Add(new TileCoordinates(center.x + dx, center.y + dy));
            }
        }
        return area;
    }

    /// <summary>
    /// Tiles of the centre's row at most radius away, centre included, left to right.
    /// </summary>
    public static List<TileCoordinates> GetHorizontalCoordsAround(TileCoordinates center, int radius)
    {
        List<TileCoordinates> area = new List<TileCoordinates>();
        for (int dx = -radius; dx <= radius; dx++)
        {
            area.Add(new TileCoordinates(center.x + dx, center.y));
        }
        return area;
    }

    /// <summary>
    /// Tiles of the centre's column at most radius away, centre included, bottom to top.
    /// </summary>
    public static List<TileCoordinates> GetVerticalCoordsAround(TileCoordinates center, int radius)
    {
        List<TileCoordinates> area = new List<TileCoordinates>();
        for (int dy = -radius; dy <= radius; dy++)
        {
            area.Add(new TileCoordinates(center.x, center.y + dy));
        }
        return area;
    }

    #endregion

    #region Game objects

    /// <summary>
    /// A new root object of that name with a SpriteRenderer showing the sprite on that sorting layer
    /// and order.
    /// </summary>
    public static GameObject CreateGameObjectWithSprite(Sprite sprite, string name, string sortingLayerName, int sortingOrder)
    {
        GameObject gameObject = new GameObject(name);
        SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingLayerName = sortingLayerName;
        spriteRenderer.sortingOrder = sortingOrder;
        return gameObject;
    }

    #endregion
}
