/*
 * Unit tests for NPC controllers and sprite switching that build everything by hand instead of
 * loading a level. Each test resets the engine, loads the scriptable objects where characters need
 * them, makes a GameView whose layer fields are set before activation, and creates NPCs from
 * throwaway prefabs through that view. RunToEnd drains coroutines synchronously and turns are
 * advanced by calling EndTurn directly, so no frame runs unless a test asks for one. Private mover
 * settings are reached through reflection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CharacterControllerTests
{
    private static GameView CreateGameView()
    {
        // Wired before activation, as the scene would be when GameView wakes up.
        var gameViewObject = new GameObject("GameView");
        gameViewObject.SetActive(false);
        var gameView = gameViewObject.AddComponent<GameView>();
        gameView.GlobalControllers = new GameObject("GlobalControllers");
        gameView.LevelLayer = new GameObject("LevelLayer");
        gameView.PoolLayer = new GameObject("PoolLayer");
        gameViewObject.SetActive(true);
        return gameView;
    }

    private static GameObject CreateNPCPrefab(string name, bool is1x2)
    {
        var prefab = new GameObject(name);
        // Only 1x2 prefabs get a path-finding component, and the pool-awareness test relies on the
        // 1x1 prefab having none.
        if (is1x2)
        {
            prefab.AddComponent<PathFinding1x2BaseBehaviour>();
        }
        // A moving NPC larger than 1x1 must be threatening.
        prefab.AddComponent<NPCControllerSetup>().ThreatLevelByDefault = is1x2 ? 1 : 0;
        prefab.AddComponent<MoveableNPCBehaviour>();
        prefab.AddComponent<MolusConditionalReceiverController>();
        prefab.AddComponent<CharacterBasePopVisualBehaviour>();
        return prefab;
    }

    /// <summary>
    /// Wraps the prefab in a 1x1 swimmer item facing up at coords and lets the view set up the
    /// NPCController that the tests then drive.
    /// </summary>
    private static NPCController CreateNPC(GameView gameView, GameObject prefab, TileCoordinates coords)
    {
        var item = new TiledItem(new Entity(prefab, EntityTypeEnum.Swimmer), "npc", coords, 1, 1, DirectionEnum.Up);
        return gameView.SetupControlledItem<NPCController, Character>(new Character(item));
    }

    /// <summary>
    /// Steps a coroutine until it finishes, with no waiting between steps, so its effects are
    /// complete when this returns.
    /// </summary>
    private static void RunToEnd(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }

    [Fact]
    public void FreezeEffectBlocksMovesUntilItsTurnsAreCountedDownThenIsWithdrawn()
    {
        Engine.Reset();
        ScriptableObjectsManager.Load();
        var gameView = CreateGameView();
        var npc = CreateNPC(gameView, CreateNPCPrefab("NPC", false), new TileCoordinates(2, 3));
        // Counts OnTurnEndedEvent raises: each of the two EndTurn calls below must raise it once,
        // giving 2 at the end.
        var turnsEnded = 0;
        npc.OnTurnEndedEvent += (sender, e) => turnsEnded++;

        var molusObject = new GameObject("Molus");
        var molusEffect = molusObject.AddComponent<MolusEffectAlternateFreezeBehaviour>();
        // These values are set on the source effect, and the NPC's copy must carry them, since the
        // offset checked below comes from MoveEveryXTurns.
        molusEffect.MoveEveryXTurns = 3;
        molusEffect.LastForXTurns = 1;
        var molus = molusObject.AddComponent<MolusBaseBehaviour>();

        // Before any molus the NPC can move.
        Assert.True(npc.CanMove(1));

        // Frozen for MoveEveryXTurns - 1 = 2 turns; the effect is a copy on the controller.
        RunToEnd(npc.DoWaitReceiveMolus(molus, false));
        Assert.IsType<MolusEffectAlternateFreezeBehaviour>(npc.ActiveMolusEffect);
        Assert.NotSame(molusEffect, npc.ActiveMolusEffect);
        // The copy lives on the NPC's own GameObject, not on the molus object.
        Assert.Same(npc.gameObject, npc.ActiveMolusEffect.gameObject);
        Assert.Equal(2, npc.Item.SkipXTurnsMolusEffectOffset);
        Assert.False(npc.CanMove(1));

        // Each EndTurn counts the offset down by one: 2 becomes 1 here and the effect stays.
        npc.EndTurn();
        Assert.Equal(1, npc.Item.SkipXTurnsMolusEffectOffset);
        Assert.NotNull(npc.ActiveMolusEffect);
        Assert.False(npc.CanMove(1));

        // The last counted turn withdraws and destroys the effect.
        npc.EndTurn();
        Assert.Null(npc.ActiveMolusEffect);
        Assert.Null(npc.GetComponent<AbstractMolusEffectBaseBehaviour>());
        // At zero the offset is cleared along with the effect and one move is allowed again, while
        // CanMove(2) stays false.
        Assert.Equal(0, npc.Item.SkipXTurnsMolusEffectOffset);
        Assert.True(npc.CanMove(1));
        Assert.False(npc.CanMove(2));
        Assert.Equal(2, turnsEnded);
    }

    [Fact]
    public void PrefabSwapTo1x2ReplacesTheItemObjectAndOccupiesTwoTiles()
    {
        Engine.Reset();
        ScriptableObjectsManager.Load();
        var gameView = CreateGameView();
        var npc = CreateNPC(gameView, CreateNPCPrefab("NPC", false), new TileCoordinates(2, 3));
        // A 1x1 NPC occupies only its own tile.
        Assert.Equal(new List<TileCoordinates> { new TileCoordinates(2, 3) }, npc.GetCurrentOccupiedTiles());

        var boardPrefab = CreateNPCPrefab("NPC1x2OnPoolBoard", true);
        // Swaps to a prefab carrying PathFinding1x2BaseBehaviour and ThreatLevelByDefault 1,
        // moving to (4, 5) at the same time.
        npc.UpdatePrefabAtNewCoordinatesAndDirection(boardPrefab, new TileCoordinates(4, 5), DirectionEnum.Up);

        Assert.Same(boardPrefab, npc.Prefab);
        // The item's size follows the new prefab, 1 wide and 2 high, so two tiles are occupied;
        // one is (4, 5) and the exact second tile is not checked.
        Assert.Equal(1, npc.Item.Width);
        Assert.Equal(2, npc.Item.Height);
        List<TileCoordinates> occupiedTiles = npc.GetCurrentOccupiedTiles();
        Assert.Equal(2, occupiedTiles.Count);
        Assert.Contains(new TileCoordinates(4, 5), occupiedTiles);
        Assert.DoesNotContain(new TileCoordinates(2, 3), occupiedTiles);

        // The old item object is gone at once; the new one is the sprites transform.
        Assert.Equal(1, npc.transform.childCount);
        Assert.Same(npc.transform.GetChild(0), npc.SpritesTransform);
        Assert.Equal("NPC1x2OnPoolBoard", npc.SpritesTransform.gameObject.name);
        // The threat level comes from the new prefab's ThreatLevelByDefault of 1, not from the old
        // prefab's 0.
        Assert.Equal(1, npc.Item.ThreatLevel);
    }

    [Fact]
    public void PoolAwareMoverRetryingOnGroundWithoutPathFindingIsRefusedAtStart()
    {
        Engine.Reset();
        ScriptableObjectsManager.Load();
        var gameView = CreateGameView();
        var prefab = CreateNPCPrefab("NPC", false);
        var mover = prefab.GetComponent<MoveableNPCBehaviour>();
        // IgnoreGroundType false plus a retry-on-raised-ground policy make the mover pool-aware,
        // yet the 1x1 prefab has no path-finding component.
        foreach (var (field, value) in new (string, object)[] { ("IgnoreGroundType", false), ("_onRaisedGround", PathFindingOnObstacleEnum.AttemptNewDirection) })
        {
            // The fields are looked up on the abstract base because private fields of a base type
            // aren't returned by a search on a derived type. If a field is renamed, GetField
            // returns null and the test fails with a NullReferenceException.
            typeof(AbstractMoveableAIBaseBehaviour).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, value);
        }
        // The prefab is altered before the NPC is created from it, so the NPC starts with these
        // settings.
        CreateNPC(gameView, prefab, new TileCoordinates(2, 3));

        // Runs a single frame and returns what was logged during it; the consistency check is
        // expected to fire in that frame.
        string log = GameSession.Log(Engine.RunFrame);
        Assert.Contains("RULE CONSISTENCY VIOLATION : A MoveableBehaviour that have Pool Awareness must have a PathFinding Component", log);
    }

    [Fact]
    public void PendingSpriteChangeIsNeitherClonedNorKeptThroughADeactivation()
    {
        Engine.Reset();
        var spritesObject = new GameObject("Sprites");
        var spriteRenderer = spritesObject.AddComponent<SpriteRenderer>();
        var sprites = spritesObject.AddComponent<MultipleSpritesController>();
        var next = new Sprite("Next");
        // Two sprites with half-second delays, so the one-second run below outlasts any pending
        // delay.
        sprites.Data = new[] { new MultipleSpriteData { Sprite = new Sprite("First"), Delay = 0.5f }, new MultipleSpriteData { Sprite = next, Delay = 0.5f } };

        // This change is still pending when the clone is made and when the original is
        // deactivated, and neither may carry it on. Each object must therefore end after exactly
        // one effective advance, from First to Next.
        sprites.GoToNextSprite();
        var clone = Object.Instantiate(spritesObject);
        clone.GetComponent<MultipleSpritesController>().GoToNextSprite();
        spritesObject.SetActive(false);
        spritesObject.SetActive(true);
        sprites.GoToNextSprite();
        Engine.RunSeconds(1f);

        // Both renderers show Next: the clone because of its own call, and the original because of
        // the call made after reactivation.
        Assert.Same(next, clone.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(next, spriteRenderer.sprite);
    }
}
