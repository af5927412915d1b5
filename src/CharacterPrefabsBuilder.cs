using UnityEngine;

/// <summary>
/// Assembles the swimmer prefabs: the hero and its equipped variants, the NPCs and the emitters.
/// Each root carries the setup, mover, path finding and visual components, and its main sprite is
/// a child that the molus effects act on. A 1x2 or 2x1 variant is told by its path finding.
/// </summary>
public static class CharacterPrefabsBuilder
{
    #region Build

    /// <summary>
    /// Runs after the pool objects, which the emitters emit.
    /// </summary>
    public static void Build(PrefabLibrarySO library)
    {
        BuildHeroes(library);
        BuildNPCs(library);
        BuildEmitters(library);
    }

    /// <summary>
    /// Each hero visual points at the equipped variants that a size molus swaps in, except the one
    /// it is itself: a prefab's reference to itself would point its clone at the clone.
    /// </summary>
    private static void BuildHeroes(PrefabLibrarySO library)
    {
        library.HeroPrefab = CreateHeroPrefab<PathFindingBaseBehaviour>("Hero");
        library.Hero1x2OnPoolBoardPrefab = CreateHeroPrefab<PathFinding1x2BaseBehaviour>("Hero1x2OnPoolBoard");
        library.Hero1x2OnKayakPrefab = CreateHeroPrefab<PathFinding1x2BaseBehaviour>("Hero1x2OnKayak");
        library.Hero2x1OnPoolNoodlePrefab = CreateHeroPrefab<PathFinding2x1BaseBehaviour>("Hero2x1OnPoolNoodle");

        GameObject[] heroPrefabs = new GameObject[] { library.HeroPrefab, library.Hero1x2OnPoolBoardPrefab, library.Hero1x2OnKayakPrefab, library.Hero2x1OnPoolNoodlePrefab };
        foreach (GameObject heroPrefab in heroPrefabs)
        {
            MolusEffectHeroVisualBehaviour visual = heroPrefab.GetComponent<MolusEffectHeroVisualBehaviour>();
            visual.OnPoolBoardPrefab = heroPrefab != library.Hero1x2OnPoolBoardPrefab ? library.Hero1x2OnPoolBoardPrefab : null;
            visual.OnKayakPrefab = heroPrefab != library.Hero1x2OnKayakPrefab ? library.Hero1x2OnKayakPrefab : null;
            visual.PoolNoodlePrefab = heroPrefab != library.Hero2x1OnPoolNoodlePrefab ? library.Hero2x1OnPoolNoodlePrefab : null;
        }
    }

    /// <summary>
    /// Swimmers turn back on the pool's edge; the plunger and the bomber boy wait a turn, then
    /// rush on and climb out of the pool, and swimmers larger than 1x1 must threaten the others.
    /// </summary>
    private static void BuildNPCs(PrefabLibrarySO library)
    {
        library.NPCBreastStrokePrefab = CreateSwimmerPrefab<PathFindingBaseBehaviour>("NPCBreastStroke", 0);
        library.NPCBackStrokePrefab = CreateSwimmerPrefab<PathFindingBaseBehaviour>("NPCBackStroke", 0);

        // Three plunging moves on its first turn, two on the next, then it swims one a turn.
        library.NPCPlungerPrefab = CreateNPCPrefab("NPCPlunger", 1, 1, true);
        MoveableNPCPlungerBehaviour plunger = PrefabLibraryBuilder.AddMover<MoveableNPCPlungerBehaviour>(library.NPCPlungerPrefab, 3, PathFindingOnObstacleEnum.Force);
        PrefabLibraryBuilder.SetSerializedField(plunger, "_ignoreCorners", true);
        PrefabLibraryBuilder.SetSerializedField(plunger, "_onLines", PathFindingOnObstacleEnum.Force);
        library.NPCPlungerPrefab.AddComponent<PathFindingBaseBehaviour>();

        // A jump and a bomb on its first turn, then it swims back one move a turn.
        library.NPCBomberBoyPrefab = CreateNPCPrefab("NPCBomberBoy", 1, 1, true);
        PrefabLibraryBuilder.AddMover<MoveableNPCBomberBoyBehaviour>(library.NPCBomberBoyPrefab, 2, PathFindingOnObstacleEnum.Force);

        library.NPCStaticPrefab = CreateNPCPrefab("NPCStatic", 0, 0, false);
        library.NPCLiloPrefab = CreateNPCPrefab("NPCLilo", 0, 0, true);

        library.NPC1x2OnPoolBoardPrefab = CreateSwimmerPrefab<PathFinding1x2BaseBehaviour>("NPC1x2OnPoolBoard", 1);
        library.NPC1x2OnKayakPrefab = CreateSwimmerPrefab<PathFinding1x2BaseBehaviour>("NPC1x2OnKayak", 1);
        library.NPC2x1OnPoolNoodlePrefab = CreateSwimmerPrefab<PathFinding2x1BaseBehaviour>("NPC2x1OnPoolNoodle", 1);
    }

    /// <summary>
    /// Emitters stay where they are and send their object again once the last one has gone; the
    /// draught blows on every turn it may.
    /// </summary>
    private static void BuildEmitters(PrefabLibrarySO library)
    {
        library.EmitterRicochetManPrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterRicochetMan", library.MovingMolusRicochetStonePrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterBoomerangManPrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterBoomerangMan", library.MovingMolusBoomerangPrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterFisherManPrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterFisherMan", library.MovingMolusHookPrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterCrabPrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterCrab", library.MovingMolusCrabPrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterSeaWavePrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterSeaWave", library.MovingMolusSeaWavePrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterFishPrefab = CreateEmitterPrefab<EmitterBaseBehaviour>("EmitterFish", library.MovingMolusFishPrefab, EmitterLoopingModeEnum.LoopAfterAnyDepop);
        library.EmitterDraughtPrefab = CreateEmitterPrefab<EmitterDraughtBehaviour>("EmitterDraught", library.MovingMolusDraughtPrefab, EmitterLoopingModeEnum.LoopAfterEmission);
    }

    #endregion

    #region Prefab kinds

    /// <summary>
    /// The root carries the components; its child "Sprite" is the main sprite and the receiver of
    /// the molus effects.
    /// </summary>
    private static GameObject CreateCharacterPrefab(string name, out GameObject sprite)
    {
        GameObject prefab = PrefabLibraryBuilder.CreatePrefab(name);
        sprite = PrefabLibraryBuilder.CreateChild(prefab, "Sprite");
        PrefabLibraryBuilder.AddSpriteRenderer(sprite, name, ScriptableObjectsManager.Settings.SwimmerSortingLayer);
        prefab.AddComponent<CharacterBasePopVisualBehaviour>();
        return prefab;
    }

    private static GameObject CreateHeroPrefab<TPathFinding>(string name) where TPathFinding : PathFindingBaseBehaviour
    {
        GameObject sprite;
        GameObject prefab = CreateCharacterPrefab(name, out sprite);

        prefab.AddComponent<HeroControllerSetup>();
        prefab.AddComponent<MoveableHeroBehaviour>();
        SetupPathFinding(prefab.AddComponent<TPathFinding>());
        prefab.AddComponent<MolusEffectHeroVisualBehaviour>().ReceiverSprite = sprite;

        return prefab;
    }

    /// <summary>
    /// An NPC that can receive moluses carries the receiver controller and the effect visuals;
    /// without them it refuses every molus.
    /// </summary>
    private static GameObject CreateNPCPrefab(string name, int threatLevel, int skipXTurns, bool canReceiveMolus)
    {
        GameObject sprite;
        GameObject prefab = CreateCharacterPrefab(name, out sprite);

        NPCControllerSetup setup = prefab.AddComponent<NPCControllerSetup>();
        setup.ThreatLevelByDefault = threatLevel;
        setup.SkipXTurnsByDefault = skipXTurns;

        if (canReceiveMolus)
        {
            prefab.AddComponent<MolusConditionalReceiverController>();
            prefab.AddComponent<MolusEffectNPCVisualBehaviour>().ReceiverSprite = sprite;
        }

        return prefab;
    }

    /// <summary>
    /// A swimmer goes straight on, one move a turn, and turns back on the pool's edge.
    /// </summary>
    private static GameObject CreateSwimmerPrefab<TPathFinding>(string name, int threatLevel) where TPathFinding : PathFindingBaseBehaviour
    {
        GameObject prefab = CreateNPCPrefab(name, threatLevel, 0, true);
        PrefabLibraryBuilder.AddMover<MoveableNPCBehaviour>(prefab, 1, PathFindingOnObstacleEnum.AttemptNewDirection);
        SetupPathFinding(prefab.AddComponent<TPathFinding>());
        return prefab;
    }

    private static GameObject CreateEmitterPrefab<TEmitter>(string name, GameObject emittedPrefab, EmitterLoopingModeEnum loopingMode) where TEmitter : EmitterBaseBehaviour
    {
        GameObject prefab = CreateNPCPrefab(name, 0, 0, true);

        TEmitter emitter = prefab.AddComponent<TEmitter>();
        emitter.EmittedPrefab = emittedPrefab;
        emitter.EmittedSpriteName = emittedPrefab.name;
        emitter.LoopingMode = loopingMode;

        return prefab;
    }

    /// <summary>
    /// A two-tile piece turns about its front tile, and may turn about its back tile instead.
    /// </summary>
    private static void SetupPathFinding(PathFindingBaseBehaviour pathFinding)
    {
        PathFinding1x2BaseBehaviour pathFinding1x2 = pathFinding as PathFinding1x2BaseBehaviour;
        if (pathFinding1x2 != null)
        {
            pathFinding1x2.PreviousDirRotationFactor = 1;
            pathFinding1x2.NextDirRotationFactor = 0;
        }
    }

    #endregion
}
