/*
 * Scene tests for moluses in level 1-5, which StartLevel1_5 reaches through a won 1-1 and level
 * select. They read the pool's floating objects and NPCs from GameManager by current pool id,
 * along with the bag's action count. They also count on-screen bag-full warnings to follow moluses
 * being picked up and one being thrown at a swimmer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MolusTests
{
    [Fact]
    public void PickedMolusesLeaveThePoolIntoTheBagUntilItIsFull()
    {
        StartLevel1_5();
        GameManager gameManager = GameSession.Find<GameManager>();
        BagPanelController bag = GameSession.Find<BagPanelController>();
        // The live list of floating objects in the current pool; picked moluses leave it.
        List<PoolObjectController> poolObjects = gameManager.FloatingObjectControllers[gameManager.CurrentPoolId];
        Assert.Equal(3, poolObjects.Count(o => o.name == "MolusTargetFreeze"));

        // Three moluses side by side for a bag of two: the third one warns.
        GameSession.Play("UpArrow", "RightArrow");
        Assert.Equal(2, bag.NbActions);
        Assert.Equal(0, BagIsFullWarnings());

        GameSession.Play("RightArrow");
        Assert.Equal(2, bag.NbActions);
        Assert.Equal(1, BagIsFullWarnings());
        // All three moluses have left the pool list, the refused one included.
        Assert.DoesNotContain(poolObjects, o => o.name == "MolusTargetFreeze");
        // The refused one is destroyed after its depop; the bag keeps the other two.
        GameSession.Play("wait 2");
        // The search includes inactive objects, so moluses held in the bag are counted too: 3
        // picked minus 1 destroyed leaves 2.
        Assert.Equal(2, Engine.RootGameObjects().SelectMany(root => root.GetComponentsInChildren<PoolObjectController>(true)).Count(o => o.name == "MolusTargetFreeze"));
    }

    [Fact]
    public void ThrownBagMolusFreezesTheSwimmerOnTheMarkedTile()
    {
        StartLevel1_5();
        GameManager gameManager = GameSession.Find<GameManager>();
        BagPanelController bag = GameSession.Find<BagPanelController>();
        NPCController backStroke = gameManager.NPCControllers[gameManager.CurrentPoolId].Single(n => n.name == "NPCBackStroke");

        // Molus, then next to the floating object, with the backstroke swimmer just above.
        GameSession.Play("UpArrow", "LeftArrow", "LeftArrow", "UpArrow");
        Assert.Equal(1, bag.NbActions);

        // Space starts a throw, Up marks the tile and Escape cancels: the game stays in the level,
        // the molus stays in the bag and the swimmer is untouched.
        GameSession.Play("Space", "UpArrow", "Escape");
        Assert.Equal("GameScene", GameSession.SceneName);
        Assert.Equal(1, bag.NbActions);
        Assert.Null(backStroke.ActiveMolusEffect);

        GameSession.Play("Space", "UpArrow", "Space");
        Assert.Equal(0, bag.NbActions);
        Assert.IsType<MolusEffectFreezeBehaviour>(backStroke.ActiveMolusEffect);
        // Takes a copy, so the later check compares against the position at the moment of
        // freezing.
        TileCoordinates frozenAt = backStroke.CurrentCoordinates.Copy();

        // The hero's move passes a turn, and the frozen swimmer must stay on its tile.
        GameSession.Play("DownArrow");
        Assert.Equal(frozenAt, backStroke.CurrentCoordinates);
    }

    /// <summary>
    /// A new player wins level 1-1, goes to level select and plays level 1-5.
    /// </summary>
    private static void StartLevel1_5()
    {
        GameSession.Start();
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 5");
        GameSession.Play("L", "wait 2", "RightArrow", "RightArrow", "RightArrow", "Space", "wait 5");
        Assert.Equal("I - 5", GameSession.TextOf("LevelNumberText"));
    }

    /// <summary>
    /// Counts active sprite renderers showing the bag-full sprite; GetComponentsInChildren skips
    /// inactive ones when called without its include-inactive flag.
    /// </summary>
    private static int BagIsFullWarnings()
    {
        Sprite bagIsFull = GameSession.Find<GameView>().BagIsFullSprite;
        return Engine.RootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<SpriteRenderer>())
            .Count(renderer => renderer.sprite == bagIsFull);
    }
}
