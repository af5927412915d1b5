/*
 * Mutable integer grid position with value equality: == and != treat two nulls as equal and
 * otherwise compare x and y through Equals, so separate instances with the same values count as
 * the same tile. Copy and + always return new instances and leave their operands unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents coordinates on tiled grid.
/// </summary>
public class TileCoordinates
{
    public int x;
    public int y;

    /// <summary>
    /// Default constructor, inits at (0,0)
    /// </summary>
    public TileCoordinates() : this(0, 0)
    {
    }

    /// <summary>
    /// Constructor with x and y values.
    /// </summary>
    /// <param name="px"> x value.</param>
    /// <param name="py"> y value.</param>
    public TileCoordinates(int px, int py)
    {
        x = px;
        y = py;
    }

    public static TileCoordinates operator +(TileCoordinates c1, TileCoordinates c2)
    {
        return new TileCoordinates(c1.x + c2.x, c1.y + c2.y);
    }

    public TileCoordinates Copy()
    {
        return new TileCoordinates(x, y);
    }

    public static bool operator ==(TileCoordinates c1, TileCoordinates c2)
    {
        // Checking null by reference avoids calling this operator again; a null left side equals
        // only a null right side, and a null right side makes Equals return false.
        if (ReferenceEquals(c1, null))
            return ReferenceEquals(c2, null);

        return c1.Equals(c2);
    }

    public static bool operator != (TileCoordinates c1, TileCoordinates c2)
    {
        if (ReferenceEquals(c1, null))
            return !ReferenceEquals(c2, null);

        return !c1.Equals(c2);
    }

    public override bool Equals(object obj)
    {
        if (obj is TileCoordinates)
        {
            TileCoordinates coords2 = (TileCoordinates)obj;
            return this.x == coords2.x && this.y == coords2.y;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // XOR of both values, so different coordinates can share a hash, e.g. (1,1) and (2,2) both
        // give 0; Equals still tells them apart.
        return x ^ y;
    }

    public override string ToString()
    {
        // Pads each value to two digits: (3,7) prints as "(03,07)".
        return string.Format("({0:00},{1:00})", x, y);
    }
}
