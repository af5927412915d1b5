using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The computer turn, the portal between pools and losing, played as the host plays them.
/// </summary>
public class TurnTests
{
    /// <summary>A new player wins level 1-1 and waits in 1-2 until the hero can move.</summary>
    private static GameManager StartLevel2()
    {
        GameSession.Start();
        GameSession.Play("wait 6", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "UpArrow", "wait 12");
        return GameSession.Find<GameManager>();
    }

    /// <summary>From level 1-2, level select picks level 1-3.</summary>
    private static GameManager StartLevel3()
    {
        StartLevel2();
        GameSession.Play("L", "wait 2", "RightArrow", "Space", "wait 6");
        Assert.Equal("I - 3", GameSession.TextOf("LevelNumberText"));
        return GameSession.Find<GameManager>();
    }

    /// <summary>Level 1-2's way to its portal, then the wait for the camera to reach pool 2.</summary>
    private static void TakePortalOfLevel2()
    {
        GameSession.Play("RightArrow", "RightArrow", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "RightArrow", "wait 4");
    }

    private static NPCController NPC(GameManager game, int poolId, string prefabName)
    {
        return game.NPCControllers[poolId].Single(npc => npc.Prefab.name == prefabName);
    }

    private static void AssertAt(int x, int y, TileCoordinates coordinates)
    {
        Assert.Equal(new TileCoordinates(x, y), coordinates);
    }

    [Fact]
    public void ComputerTurnMovesPlungerBomberBoyAndEmittedFishAfterEachPlayerTurn()
    {
        GameManager game = StartLevel3();
        NPCController plunger = NPC(game, 1, "NPCPlunger");
        NPCController bomberBoy = NPC(game, 1, "NPCBomberBoy");

        // First turn: the plunger and the bomber boy wait, the emitter sends a fish beside it.
        GameSession.Play("UpArrow", "wait 2");
        AssertAt(1, 2, game.HeroController.CurrentCoordinates);
        AssertAt(7, 5, plunger.CurrentCoordinates);
        AssertAt(2, 4, bomberBoy.CurrentCoordinates);
        PoolObjectController fish = game.FloatingObjectControllers[1].Single();
        Assert.Equal("MovingMolusFish", fish.name);
        AssertAt(6, 3, fish.CurrentCoordinates);

        // Second turn: three plunging moves, the bomber boy's jump and bomb, one fish move.
        GameSession.Play("UpArrow", "wait 2");
        AssertAt(4, 5, plunger.CurrentCoordinates);
        AssertAt(4, 4, bomberBoy.CurrentCoordinates);
        AssertAt(5, 3, fish.CurrentCoordinates);

        // Third turn: the plunger slows to two moves.
        GameSession.Play("UpArrow", "wait 2");
        AssertAt(2, 5, plunger.CurrentCoordinates);
        AssertAt(4, 3, fish.CurrentCoordinates);
    }

    [Fact]
    public void DisabledEmitterSkipsItsTurnsAndEmitsAgainOnceEnabled()
    {
        GameManager game = StartLevel3();
        EmitterBaseBehaviour emitter = game.NPCControllers[1].Select(npc => npc.gameObject.GetComponentInChildren<EmitterBaseBehaviour>()).Single(e => e != null);

        emitter.enabled = false;
        GameSession.Play("UpArrow", "wait 2");
        Assert.Empty(game.FloatingObjectControllers[1]);

        emitter.enabled = true;
        GameSession.Play("UpArrow", "wait 2");
        Assert.Equal("MovingMolusFish", game.FloatingObjectControllers[1].Single().name);
    }

    [Fact]
    public void BouncedBackFishGoesBackToItsTileInAPoolLayerOffTheOrigin()
    {
        GameManager game = StartLevel3();
        GameSession.Play("UpArrow", "wait 2");
        PoolObjectController fish = game.FloatingObjectControllers[1].Single();
        Vector3 start = fish.GlobalTransform.localPosition;
        GameView view = GameSession.Find<GameView>();
        view.PoolLayer.transform.position = new Vector3(3f, 2f, 0f);

        fish.WillCompleteMove = true;
        fish.ForseenCoordinates = new TileCoordinates(5, 3);
        fish.ForseenDirection = DirectionEnum.Left;
        fish.ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndWait;
        view.StartCoroutine(fish.gameObject.GetComponentInChildren<MoveablePoolObjectBehaviour>().DoWaitMove(view));
        GameSession.Play("wait 2");
        Assert.Equal(start, fish.GlobalTransform.localPosition);
        AssertAt(6, 3, fish.CurrentCoordinates);
    }

    [Fact]
    public void PortalTakesTheHeroAndCameraToTheOtherPool()
    {
        GameManager game = StartLevel2();
        Vector2 pool1Camera = game.Level.GetPool(1).CameraPos;
        Assert.Equal(pool1Camera.x, Camera.main.transform.position.x, 1);
        NPCController swimmer = NPC(game, 2, "NPCBreastStroke");

        TakePortalOfLevel2();
        Assert.Equal(2, game.CurrentPoolId);
        AssertAt(9, 5, game.HeroController.CurrentCoordinates);
        Assert.Equal(DirectionEnum.Down, game.HeroController.CurrentDirection);
        Vector2 pool2Camera = game.Level.GetPool(2).CameraPos;
        Assert.NotEqual(pool1Camera, pool2Camera);
        Assert.Equal(pool2Camera.x, Camera.main.transform.position.x, 1);
        Assert.Equal(pool2Camera.y, Camera.main.transform.position.y, 1);

        // Pool 2's swimmer now takes its turns.
        AssertAt(8, 2, swimmer.CurrentCoordinates);
        GameSession.Play("RightArrow", "wait 1");
        AssertAt(10, 5, game.HeroController.CurrentCoordinates);
        AssertAt(8, 3, swimmer.CurrentCoordinates);
    }

    [Fact]
    public void CaughtHeroGoesBackToThePortalCheckpointOrElseRestartsTheLevel()
    {
        GameManager game = StartLevel2();
        TakePortalOfLevel2();
        Assert.Equal("6", GameSession.TextOf("NbMovesText"));

        // Left, then down into the way of pool 2's swimmer going up: it reaches the hero.
        GameSession.Play("LeftArrow", "DownArrow", "wait 6");
        Assert.Same(game, GameSession.Find<GameManager>());
        Assert.Equal(2, game.CurrentPoolId);
        AssertAt(9, 5, game.HeroController.CurrentCoordinates);
        Assert.Equal(DirectionEnum.Down, game.HeroController.CurrentDirection);
        NPCController swimmer = NPC(game, 2, "NPCBreastStroke");
        AssertAt(8, 2, swimmer.CurrentCoordinates);
        Assert.Equal(DirectionEnum.Up, swimmer.CurrentDirection);
        Assert.Equal("6", GameSession.TextOf("NbMovesText"));

        // The try goes on from the checkpoint to the ladder; in 1-3, with no portal taken, the
        // plunger reaches the hero on the fourth turn and the level starts again.
        GameSession.Play("RightArrow", "RightArrow", "UpArrow", "wait 12");
        Assert.Equal("I - 3", GameSession.TextOf("LevelNumberText"));
        GameSession.Play("UpArrow", "UpArrow", "UpArrow", "UpArrow", "wait 1");
        game = GameSession.Find<GameManager>();
        AssertAt(1, 5, game.HeroController.CurrentCoordinates);
        AssertAt(1, 5, NPC(game, 1, "NPCPlunger").CurrentCoordinates);

        GameSession.Play("wait 8");
        Assert.NotSame(game, GameSession.Find<GameManager>());
        game = GameSession.Find<GameManager>();
        Assert.Equal("I - 3", GameSession.TextOf("LevelNumberText"));
        AssertAt(1, 1, game.HeroController.CurrentCoordinates);
        AssertAt(7, 5, NPC(game, 1, "NPCPlunger").CurrentCoordinates);
        Assert.Equal("", GameSession.TextOf("NbMovesText"));
    }
}
