/*
 * End-to-end scene tests that start a fresh GameSession, feed it scripted input (waits, key names,
 * quoted names and clicks on named objects), then read component state and UI text. Most tests
 * begin as a new player in level 1-1. StartInLevel2 first wins 1-1 by its ladder, and one test
 * goes on from there to level 1-5 through level select. Assertions check the move counter text,
 * the hero's tile coordinates and whether panels are open after each step.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests
{
    [Fact]
    public void StartingALevelBuildsItsPoolAndShowsTheHud()
    {
        GameSession.Start();
        GameSession.Play("wait 6");

        // Level 1-1: a 6x5 pool ringed with ground, the hero in it, a ladder out.
        GameView view = GameSession.Find<GameView>();
        // One water tile per pool cell: 6 x 5 = 30.
        Assert.Equal(30, view.WaterLayer.transform.childCount);
        string[] levelItems = view.LevelLayer.GetComponentsInChildren<Transform>().Select(t => t.gameObject.name).ToArray();
        // A one-tile ring of ground around a 6x5 pool covers (6 + 2) x (5 + 2) - 30 = 56 - 30 = 26
        // tiles.
        Assert.Equal(26, levelItems.Count(n => n == "Ground"));
        Assert.Contains("Hero", levelItems);
        Assert.Contains("Ladder", levelItems);

        Assert.Equal("I - 1", GameSession.TextOf("LevelNumberText"));
        BagPanelController bag = GameSession.Find<BagPanelController>();
        // The bag panel starts with three buttons and is fully visible.
        Assert.Equal(3, bag.ButtonsPanel.childCount);
        Assert.Equal(1f, bag.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ArrowKeyMovesTheHeroOneTileAndAMoveOntoGroundIsRefusedUncounted()
    {
        GameSession.Start();
        GameSession.Play("wait 6", "DownArrow", "DownArrow");
        HeroController hero = GameSession.Find<GameManager>().HeroController;
        // Two accepted moves down end on (3, 1), and the counter reads 2.
        Assert.Equal(new TileCoordinates(3, 1), hero.CurrentCoordinates);
        Assert.Equal("2", GameSession.TextOf("NbMovesText"));

        // The row below is ground: refused, not counted, and the next key is taken again.
        GameSession.Play("DownArrow");
        Assert.Equal(new TileCoordinates(3, 1), hero.CurrentCoordinates);
        Assert.Equal("2", GameSession.TextOf("NbMovesText"));
        // A different direction is accepted straight after the refusal: the hero goes from (3, 1)
        // to (2, 1) and the counter goes to 3.
        GameSession.Play("LeftArrow");
        Assert.Equal(new TileCoordinates(2, 1), hero.CurrentCoordinates);
        Assert.Equal("3", GameSession.TextOf("NbMovesText"));
    }

    [Fact]
    public void RestartMenuAndBackToLevelSelect()
    {
        StartInLevel2();
        // One move, a restart with R, then a wait for the reload: the same level comes back with
        // the hero on (1, 1) and the counter blank, since no move has been made since.
        GameSession.Play("RightArrow", "R", "wait 4");
        Assert.Equal("I - 2", GameSession.TextOf("LevelNumberText"));
        Assert.Equal(new TileCoordinates(1, 1), GameSession.Find<GameManager>().HeroController.CurrentCoordinates);
        Assert.Equal("", GameSession.TextOf("NbMovesText"));

        // The open menu holds the board; its button folds it again.
        GameSession.Play("\"Menu\"", "RightArrow");
        Assert.True(GameSession.Find<MainPanel>().IsOpen);
        // The right arrow pressed while the menu was open made no move, so the counter is still
        // blank.
        Assert.Equal("", GameSession.TextOf("NbMovesText"));
        GameSession.Play("click MainPanelButton", "RightArrow");
        Assert.False(GameSession.Find<MainPanel>().IsOpen);
        // Once the menu is folded the same key moves the hero, and that first move counts as 1.
        Assert.Equal("1", GameSession.TextOf("NbMovesText"));

        // L leaves the level for level select.
        GameSession.Play("L", "wait 2");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
        // Space, a wait and then Escape must leave the game on level select again.
        GameSession.Play("Space", "wait 4", "Escape", "wait 2");
        Assert.Equal("LevelSelectScene", GameSession.SceneName);
    }

    [Fact]
    public void ObjectivesPanelAndIndicatorsFollowTheAims()
    {
        // Level 1-5 from level select: swim out, fewer than 12 moves, pick up and throw.
        StartInLevel2();
        // From level select, three right arrows and Space open level 1-5.
        GameSession.Play("L", "wait 2", "RightArrow", "RightArrow", "RightArrow", "Space", "wait 5");
        Assert.Equal("I - 5", GameSession.TextOf("LevelNumberText"));

        GameSession.Play("O");
        ObjectivesPanel panel = GameSession.Find<ObjectivesPanel>();
        Assert.True(panel.IsOpen);
        Assert.Equal("I - 5", panel.LevelNumberText.text);
        // Row 0 is the goal that changes with the move count below: it is on course to succeed
        // before any move, while row 1 has no verdict yet.
        Assert.Equal("GoalWillSucceed", GoalSprite(panel, 0));
        Assert.Equal("GoalUnknown", GoalSprite(panel, 1));
        GameSession.Play("O");
        Assert.False(panel.IsOpen);

        // Six up-and-down pairs make 12 moves without going anywhere, which breaks the
        // fewer-than-12 aim.
        for (int i = 0; i < 6; i++)
        {
            GameSession.Play("UpArrow", "DownArrow");
        }
        Assert.Equal("12", GameSession.TextOf("NbMovesText"));
        Transform indicators = GameSession.Find<GoalsButtonController>().GoalsCompletionPanel;
        // The middle indicator turns to ObjectiveWillFail while the other two stay unknown, and
        // row 0 of the panel then shows GoalWillFail.
        Assert.Equal(new[] { "ObjectiveUnknown", "ObjectiveWillFail", "ObjectiveUnknown" },
            indicators.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name));
        GameSession.Play("O");
        Assert.Equal("GoalWillFail", GoalSprite(panel, 0));
    }

    [Fact]
    public void HighlightStartedWithoutAnAreaStopsAndClearsTheTargetableTiles()
    {
        GameSession.Start();
        GameSession.Play("wait 6");
        GameView view = GameSession.Find<GameView>();
        // The two null arguments start the highlight without an area, and stopping it must still
        // clear TargetableTiles.
        view.StartHighlightSelectableTilesArea(GameSession.Find<GameManager>().HeroController.GetCurrentOccupiedTiles(), null, null);

        IEnumerator stop = view.DoWaitStopHighlightArea();
        // The stop coroutine is drained synchronously, so its effects are complete before the
        // check.
        while (stop.MoveNext())
        {
        }
        Assert.Empty(view.TargetableTiles);
    }

    /// <summary>
    /// A new player takes level 1-1's ladder and lands in 1-2 with the menu shown.
    /// </summary>
    private static void StartInLevel2()
    {
        GameSession.Start();
        // Two rights and three ups reach the ladder, and the longer wait covers the move to level
        // 1-2.
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 7");
        Assert.Equal("I - 2", GameSession.TextOf("LevelNumberText"));
    }

    /// <summary>
    /// Reads the sprite name of the completion image on one goal row of the objectives panel.
    /// </summary>
    private static string GoalSprite(ObjectivesPanel panel, int row)
    {
        return panel.GoalsPanel.GetChild(row).GetComponent<GoalController>().GoalCompletionImage.sprite.name;
    }
}
