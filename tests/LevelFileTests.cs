using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using TiledSharp;
using UnityEngine;
using Xunit;

public class LevelFileTests
{
    [Theory]
    [InlineData(1, 1, 3, 3, 1, 1, 1)]
    [InlineData(1, 2, 1, 1, 2, 3, 1)]
    [InlineData(1, 3, 1, 1, 1, 1, 1)]
    [InlineData(1, 4, 1, 1, 1, 1, 1)]
    [InlineData(1, 5, 4, 1, 1, 1, 3)]
    [InlineData(2, 1, 1, 1, 1, 1, 1)]
    [InlineData(3, 1, 3, 1, 1, 1, 1)]
    public void ShippedLevelLoadsWithTheHeroPoolsPortalsAndGoalsOfItsFile(int chapter, int levelNb, int heroX, int heroY, int nbPools, int nbPortals, int nbGoals)
    {
        TmxController tmxController = StartAndReadLevelFile(chapter, levelNb);

        Level level = tmxController.LoadCurrentLevel();

        Assert.Equal(new TileCoordinates(heroX, heroY), level.Hero.Coordinates);
        Assert.Equal(nbPools, level.Pools.Count);
        Assert.Equal(nbPortals, level.Portals.Count);
        Assert.Equal(nbGoals, level.Goals.Count);
    }

    [Fact]
    public void LevelWithoutHeroIsRefused()
    {
        TmxController tmxController = StartAndReadLevelFile(1, 1);
        // Level 1-1 with its hero (the first tile of Characters_TS) taken out.
        string xml = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Levels", "001_001.tmx.xml")).Replace(",41,", ",0,");
        typeof(TmxController).GetField("_tmxMap", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tmxController, new TmxMap(XDocument.Parse(xml), ""));

        Exception error = Assert.Throws<Exception>(() => tmxController.LoadCurrentLevel());
        Assert.Equal("INVALID LEVEL DESIGN : No Hero Found. (file : 001_001.tmx)", error.Message);
    }

    /// <summary>
    /// The game started (data and level table loaded), then the level picked as navigation picks it
    /// and its file read as the game manager reads it, before the loading page moves on.
    /// </summary>
    private static TmxController StartAndReadLevelFile(int chapter, int levelNb)
    {
        GameSession.Start();
        UserDataManager.CurrentChapter = chapter;
        UserDataManager.CurrentLevel = levelNb;
        TmxController tmxController = GameSession.Find<TmxController>();
        tmxController.StartCoroutine(tmxController.DoWaitLoadTmxMap(chapter, levelNb));
        Engine.RunFrame();
        return tmxController;
    }
}
