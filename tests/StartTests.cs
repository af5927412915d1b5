/*
 * Checks where a start lands: a new save folder opens level 1-1 as chapter 1, level 1, and once
 * 1-1 is won a restart over the same folder opens level select.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerLandsInFirstLevelAndReturningWinnerOnLevelSelect()
    {
        string saveFolder = GameSession.Start();
        GameSession.Play("wait 3");
        Assert.Equal("GameScene", GameSession.SceneName);
        Assert.Equal("I - 1", GameSession.TextOf("LevelNumberText"));
        Assert.Equal(1, UserDataManager.CurrentChapter);
        Assert.Equal(1, UserDataManager.CurrentLevel);

        // Right, Right, Up, Up, Up takes level 1-1's ladder.
        GameSession.Play("wait 3", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 2");
        // Taking the ladder records level 1 as finished in the user app data.
        Assert.True(UserDataManager.UserAppData.HasFinishedLevel1);

        GameSession.Start(saveFolder);
        GameSession.Play("wait 3");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
    }
}
