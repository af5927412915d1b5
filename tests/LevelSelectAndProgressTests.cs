/*
 * Checks that progress survives restarts. GameSession.Start returns the folder holding the save
 * files, and Start(folder) begins a new session over it. A first session wins level 1-1 so that
 * the next start lands on level select, where chapter paging, goal counters, button highlight,
 * picture spin and level loading are checked. Other tests copy the folder for a cold restart,
 * plant a save file of a foreign type, and capture the log to see the store page request.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class LevelSelectAndProgressTests
{
    /// <summary>Not a type of the game: counts how often a save file builds it.</summary>
    [Serializable]
    private class ForeignSave
    {
        /// <summary>
        /// Static, so it counts every build in the process; only the foreign-save test reads it,
        /// and it expects 0.
        /// </summary>
        public static int NbBuilt;

        /// <summary>
        /// The runtime calls this after building an instance from serialized data, so any build
        /// from the save file raises the counter.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            NbBuilt++;
        }
    }

    [Fact]
    public void LevelSelectChangesChapterCountsGoalsMovesHighlightAndLoadsThePickedLevel()
    {
        // Until level 1-1 is won every level played is 1-1, so the player wins it and comes back.
        string saveFolder = GameSession.Start();
        // Two rights and three ups take the ladder out of 1-1, and the session over the same
        // folder then opens on level select.
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 2");
        GameSession.Start(saveFolder);
        GameSession.Play("wait 3");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
        Assert.Equal("I", GameSession.TextOf("Title"));
        Assert.Equal("1/7", GameSession.TextOf("ObjectivesCounterText"));

        // Quoted names and the Previous and Next buttons page between chapters; chapter II shows 0
        // of its 1 goal.
        GameSession.Play("\"Next Chapter\"");
        Assert.Equal("II", GameSession.TextOf("Title"));
        Assert.Equal("0/1", GameSession.TextOf("ObjectivesCounterText"));
        GameSession.Play("click PreviousButton");
        Assert.Equal("I", GameSession.TextOf("Title"));
        GameSession.Play("click NextButton");
        Assert.Equal("II", GameSession.TextOf("Title"));
        GameSession.Play("\"Previous Chapter\"");
        Assert.Equal("I", GameSession.TextOf("Title"));

        GameSession.Play("RightArrow");
        Transform levels = GameSession.Find<LevelSelectPage>().LevelsPanel.transform;
        // One right arrow moves the highlight from the first level button to the second.
        Assert.Equal("Normal", levels.GetChild(0).GetComponent<Animator>().LastTrigger);
        Assert.Equal("Joystick Highlighted", levels.GetChild(1).GetComponent<Animator>().LastTrigger);

        // Each level picture spins slowly: a little, under a degree, each frame.
        Transform picture = levels.GetChild(0).GetComponent<LevelButtonController>().Image.transform;
        // Euler angles wrap at 360, so the difference is folded into -180 to 180 before its size
        // is taken. For example, 359.5 to 0.2 gives (0.2 - 359.5 + 540) % 360 - 180 = 0.7, inside
        // the 0.01 to 1 range.
        float angle = picture.eulerAngles.z;
        Engine.RunFrame();
        Assert.InRange(Math.Abs((picture.eulerAngles.z - angle + 540f) % 360f - 180f), 0.01f, 1f);

        // Space loads the highlighted second button, which is level 1-2.
        GameSession.Play("Space", "wait 2");
        Assert.Equal("GameScene", GameSession.SceneName);
        Assert.Equal("I - 2", GameSession.TextOf("LevelNumberText"));
    }

    [Fact]
    public void CompletionAppDataAndPreferencesAreReadBackAtTheNextStart()
    {
        string saveFolder = GameSession.Start();
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 2");
        GameSession.Start(saveFolder);
        // Pages to chapter II, turns the music off in settings and quits; the quit is only
        // recorded in Engine.QuitRequested.
        GameSession.Play("wait 3", "click NextButton", "click SettingsButton", "click MusicButton", "click QuitButton");
        Assert.True(Engine.QuitRequested);

        // The next run starts from a copy of the folder, so nothing is read from memory.
        string nextRunFolder = Directory.CreateTempSubdirectory("game-test").FullName;
        // Only top-level files are copied, so this test sees only what is saved directly in the
        // save folder.
        foreach (string file in Directory.GetFiles(saveFolder))
        {
            File.Copy(file, Path.Combine(nextRunFolder, Path.GetFileName(file)));
        }
        GameSession.Start(nextRunFolder);
        GameSession.Play("wait 3");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
        // The restart shows the chapter last viewed, the music still off and chapter I's 1/7
        // count, all read from the copied files.
        Assert.Equal("II", GameSession.TextOf("Title"));
        Assert.Equal(0f, UserDataManager.UserPreferences.MusicVolume);
        GameSession.Play("click PreviousButton");
        Assert.Equal("1/7", GameSession.TextOf("ObjectivesCounterText"));
    }

    [Fact]
    public void SaveFileHoldingAnotherTypeIsNotBuiltAndThePlayerStartsAnew()
    {
        string saveFolder = GameSession.Start();
        // Overwrites the user app data file with a binary save of a type the game does not know.
        SaveGameHelper.Save(new ForeignSave(), SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.UserAppDataFilenameOrKey);

        GameSession.Start(saveFolder);
        GameSession.Play("wait 3");
        // The file must be rejected before the OnDeserialized callback runs, and the player is
        // treated as new: 1-1 is not finished and the game opens in level 1-1.
        Assert.Equal(0, ForeignSave.NbBuilt);
        Assert.False(UserDataManager.UserAppData.HasFinishedLevel1);
        Assert.Equal("I - 1", GameSession.TextOf("LevelNumberText"));
    }

    [Fact]
    public void FullProductPageButtonOpensTheStorePage()
    {
        GameSession.Start();
        // L from level 1-1 goes to level select, where this button lives.
        GameSession.Play("wait 6", "L", "wait 1");

        // Captures the log written by the click; the expected line names the store page the button
        // opens.
        string log = GameSession.PlayAndLog("click FullProductPageButton");
        Assert.Contains("OpenURL: http://store.steampowered.com/app/662200/", log);
    }
}
