/*
 * Each test builds its objects straight from the game's classes, with no game session started, and
 * checks the results against tile coordinates worked out by hand. The engine is reset first in the
 * tests that create game objects, since its state is static and shared across tests. The two-tile
 * test adds each returned transformation to a fixed anchor and compares the sum to an expected
 * anchor or set of occupied tiles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The grid rules as the game's own code uses them: tiles an item covers, molus target areas and a
/// two-tile path finding turn.
/// </summary>
public class GridRulesTests
{
    /// <summary>
    /// Width x height item anchored at (2,3): height runs along the facing axis.
    /// </summary>
    [Theory]
    [InlineData(1, 1, DirectionEnum.Up, new[] { 2, 3 })]
    [InlineData(1, 1, DirectionEnum.Left, new[] { 2, 3 })]
    [InlineData(1, 2, DirectionEnum.Up, new[] { 2, 3, 2, 4 })]
    [InlineData(1, 2, DirectionEnum.Down, new[] { 2, 3, 2, 4 })]
    [InlineData(1, 2, DirectionEnum.Left, new[] { 2, 3, 3, 3 })]
    [InlineData(1, 2, DirectionEnum.Right, new[] { 2, 3, 3, 3 })]
    [InlineData(2, 1, DirectionEnum.Up, new[] { 2, 3, 3, 3 })]
    [InlineData(2, 1, DirectionEnum.Down, new[] { 2, 3, 3, 3 })]
    [InlineData(2, 1, DirectionEnum.Left, new[] { 2, 3, 2, 4 })]
    [InlineData(2, 1, DirectionEnum.Right, new[] { 2, 3, 2, 4 })]
    public void TiledItemCoversItsTilesFromTheBottomLeftTile(int width, int height, DirectionEnum direction, int[] expectedXY)
    {
        TiledItem item = new TiledItem(null, "sprite", new TileCoordinates(2, 3), width, height, direction);

        List<TileCoordinates> expected = new List<TileCoordinates>();
        // The flat array holds x,y pairs, so {2, 3, 2, 4} becomes (2,3) then (2,4).
        for (int i = 0; i < expectedXY.Length; i += 2)
        {
            expected.Add(new TileCoordinates(expectedXY[i], expectedXY[i + 1]));
        }
        // List equality also checks order, so the anchor tile must come first and the rest must
        // follow in the listed order.
        Assert.Equal(expected, item.GetOccupiedTiles());
    }

    /// <summary>
    /// Radius 2 around a hero on (5,5) facing Up, without duplicates.
    /// </summary>
    [Theory]
    [InlineData(TargettableAreaShapeEnum.Circle, 13, 5, 3, 6, 6)]
    [InlineData(TargettableAreaShapeEnum.Square, 25, 3, 3, 7, 7)]
    [InlineData(TargettableAreaShapeEnum.Cross, 9, 3, 5, 5, 7)]
    [InlineData(TargettableAreaShapeEnum.DirectionLine, 5, 5, 3, 5, 7)]
    [InlineData(TargettableAreaShapeEnum.SideLine, 5, 3, 5, 7, 5)]
    public void MolusTargetableAreaFollowsItsShape(TargettableAreaShapeEnum shape, int count, int inX, int inY, int otherInX, int otherInY)
    {
        // Starts from a fresh engine, so objects left by earlier tests are not part of this one.
        Engine.Reset();
        MolusBaseBehaviour molus = new GameObject("Molus").AddComponent<MolusBaseBehaviour>();
        molus.ActivationTrigger = MolusActivationTriggerEnum.ByPlayerManualActivation;
        molus.TargettableAreaShape = shape;
        molus.Radius = 2;

        TileCoordinates source;
        List<TileCoordinates> area = molus.GetTargetableArea(new List<TileCoordinates> { new TileCoordinates(5, 5) }, DirectionEnum.Up, out source);

        // Checking the count and the distinct count together shows that no tile is listed twice.
        // For example, Square with radius 2 gives 5 x 5 = 25 tiles, with corners (3,3) and (7,7).
        Assert.Equal(count, area.Count);
        Assert.Equal(count, area.Distinct().Count());
        Assert.Contains(new TileCoordinates(5, 5), area);
        Assert.Contains(new TileCoordinates(inX, inY), area);
        Assert.Contains(new TileCoordinates(otherInX, otherInY), area);
        // The source is the hero's own tile, (5,5).
        Assert.Equal(new TileCoordinates(5, 5), source);
    }

    /// <summary>
    /// A kayak (1x2) on (4,4)-(5,4) with rotation factors 1 and 0: turning to Up, clockwise from Left
    /// or counter-clockwise from Right, pivots on its front tile; the forced alternative shifts by
    /// one, and going straight is one step.
    /// </summary>
    [Fact]
    public void TwoTilePathFindingTurnsAroundOneOfItsTiles()
    {
        Engine.Reset();
        PathFinding1x2BaseBehaviour pathFinding = new GameObject("Kayak").AddComponent<PathFinding1x2BaseBehaviour>();
        pathFinding.PreviousDirRotationFactor = 1;
        pathFinding.NextDirRotationFactor = 0;
        TileCoordinates anchor = new TileCoordinates(4, 4);
        bool existsAlternative;

        // Turning clockwise from Left to Up keeps the anchor at (4,4), so the kayak covers (4,4)
        // and (4,5).
        TileCoordinates clockwise = anchor + pathFinding.GetTransformationToGoToNextDirection(DirectionEnum.Left, DirectionEnum.Up, out existsAlternative, false);
        Assert.True(existsAlternative);
        Assert.Equal(new List<TileCoordinates> { new TileCoordinates(4, 4), new TileCoordinates(4, 5) },
            new TiledItem(null, "kayak", clockwise, 1, 2, DirectionEnum.Up).GetOccupiedTiles());

        // Turning counter-clockwise from Right to Up moves the anchor one tile along x, to (5,4).
        TileCoordinates counterClockwise = anchor + pathFinding.GetTransformationToGoToNextDirection(DirectionEnum.Right, DirectionEnum.Up, out existsAlternative, false);
        Assert.Equal(new TileCoordinates(5, 4), counterClockwise);

        // With the last argument true, the same Left to Up turn gives the shifted anchor (5,4),
        // and no further alternative is reported.
        TileCoordinates forced = anchor + pathFinding.GetTransformationToGoToNextDirection(DirectionEnum.Left, DirectionEnum.Up, out existsAlternative, true);
        Assert.False(existsAlternative);
        Assert.Equal(new TileCoordinates(5, 4), forced);

        // Going straight is a single step in the facing direction: (4,4) to (3,4).
        TileCoordinates straight = anchor + pathFinding.GetTransformationToGoToNextDirection(DirectionEnum.Left, DirectionEnum.Left, out existsAlternative, false);
        Assert.False(existsAlternative);
        Assert.Equal(new TileCoordinates(3, 4), straight);
    }
}
