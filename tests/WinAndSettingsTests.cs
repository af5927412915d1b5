using UnityEngine;
using Xunit;

/// <summary>
/// Winning a level, the settings panel and the chapter achievements, played as the host plays them.
/// </summary>
public class WinAndSettingsTests
{
    /// <summary>A new player wins level 1-1 and lands in 1-2, where the menu is shown.</summary>
    private static string WinFirstLevel()
    {
        string saveFolder = GameSession.Start();
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow");
        return saveFolder;
    }

    [Fact]
    public void WinSavesGoalsPlaysCutsceneAndStartsNextLevelThenNextChapter()
    {
        string saveFolder = WinFirstLevel();
        Assert.Contains(GameSession.SceneName, Scenes.PoolCutscenes);
        GameSession.Play("wait 6");
        Assert.Equal("I - 2", GameSession.TextOf("LevelNumberText"));

        // From level select, level 5 (three to the right of level 2) and its winning route.
        GameSession.Play("L", "wait 2", "RightArrow", "RightArrow", "RightArrow", "Space", "wait 6",
            "UpArrow", "LeftArrow", "LeftArrow", "UpArrow", "RightArrow", "LeftArrow", "LeftArrow", "UpArrow", "UpArrow", "UpArrow", "UpArrow");
        Assert.Equal(Scenes.NextChapterCutscene, GameSession.SceneName);
        Assert.Equal("II", GameSession.TextOf("NextChapterText"));
        GameSession.Play("wait 6");
        Assert.Equal("II - 1", GameSession.TextOf("LevelNumberText"));

        GameSession.Start(saveFolder);
        GameSession.Play("wait 3");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
        Assert.Equal(2, UserDataManager.CurrentChapter);
        // Swimming out and fewer than 12 moves; the route throws nothing.
        Assert.Equal(new[] { 1050, 1051 }, UserDataManager.GetLevelMission(1, 5).GetUserMissionCompletion());
    }

    [Fact]
    public void SettingsTogglesAreSavedAboutShowsVersionAndQuitQuits()
    {
        string saveFolder = WinFirstLevel();
        GameSession.Play("wait 6", "click MainPanelButton", "click SettingsButton",
            "click SoundsButton", "click MusicButton", "click FullscreenButton", "click AboutButton");
        Assert.Equal("Version " + Application.version, GameSession.TextOf("VersionText"));
        Assert.False(Screen.fullScreen);

        GameSession.Play("Escape", "wait 1", "click MainPanelButton", "click SettingsButton", "click QuitButton");
        Assert.True(Engine.QuitRequested);

        GameSession.Start(saveFolder);
        UserPreferences preferences = UserDataManager.UserPreferences;
        Assert.Equal((0f, 0f, 0f, false), (preferences.SoundsVolume, preferences.AmbienceVolume, preferences.MusicVolume, preferences.IsFullscreen));
    }

    [Fact]
    public void CompletingEveryGoalOfAChapterReportsItsAchievements()
    {
        WinFirstLevel();
        // Chapter 2 holds one level with one goal: swimming out of it completes the chapter.
        GameSession.Play("wait 6", "L", "wait 2", "click NextButton", "Space", "wait 6",
            "UpArrow", "UpArrow", "UpArrow", "UpArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow");
        Assert.Equal("II - 1", GameSession.TextOf("LevelNumberText"));
        string log = GameSession.PlayAndLog("UpArrow");
        Assert.Contains("CompleteAchievement All_SwimOuts_Chapter_2", log);
        Assert.Contains("CompleteAchievement All_Objectives_Chapter_2", log);
    }
}
