using UnityEngine;

/// <summary>
/// Assembles the pool object prefabs: the plain floating object, the still moluses (picked up by
/// the hero, or kept in the bag and thrown on targets), and the moving moluses that swim, walk or
/// fly over the pool and act on any character they meet.
/// </summary>
public static class PoolObjectPrefabsBuilder
{
    #region Build

    public static void Build(PrefabLibrarySO library)
    {
        library.FloatingObjectPrefab = CreatePoolObjectPrefab<FloatingObjectPopVisualBehaviour>("FloatingObject");

        BuildStillMoluses(library);
        BuildThrowableMoluses(library);
        BuildMovingMoluses(library);
    }

    /// <summary>
    /// Used as soon as the hero swims onto them, or by an NPC that reaches them.
    /// </summary>
    private static void BuildStillMoluses(PrefabLibrarySO library)
    {
        library.Molus2MovePerTurnPrefab = CreateStillMolusPrefab("Molus2MovePerTurn");
        MolusEffectXMovesPerTurnBehaviour twoMoves = library.Molus2MovePerTurnPrefab.AddComponent<MolusEffectXMovesPerTurnBehaviour>();
        twoMoves.NbMovesPerTurn = 2;
        twoMoves.LastForXTurns = 2;

        library.MolusHalfFreezePrefab = CreateStillMolusPrefab("MolusHalfFreeze");
        MolusEffectAlternateFreezeBehaviour halfFreeze = library.MolusHalfFreezePrefab.AddComponent<MolusEffectAlternateFreezeBehaviour>();
        halfFreeze.MoveEveryXTurns = 2;
        halfFreeze.LastForXTurns = 4;

        library.MolusFreezeOncePrefab = CreateStillMolusPrefab("MolusFreezeOnce");
        library.MolusFreezeOncePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;

        library.MolusFreezePrefab = CreateStillMolusPrefab("MolusFreeze");
        library.MolusFreezePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 3;

        library.MolusPermaFreezePrefab = CreateStillMolusPrefab("MolusPermaFreeze");
        library.MolusPermaFreezePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = -1;

        // The hero keeps its equipment until another molus or a portal replaces it.
        library.MolusSize1x2PoolBoardPrefab = CreateSizeMolusPrefab("MolusSize1x2PoolBoard", SizeChangeMolusEffectTypeEnum.Size1x2PoolBoard);
        library.MolusSize1x2KayakPrefab = CreateSizeMolusPrefab("MolusSize1x2Kayak", SizeChangeMolusEffectTypeEnum.Size1x2Kayak);
        library.MolusSize2x1PoolNoodlePrefab = CreateSizeMolusPrefab("MolusSize2x1PoolNoodle", SizeChangeMolusEffectTypeEnum.Size2x1PoolNoodle);
    }

    /// <summary>
    /// Kept in the bag, then thrown by the player on a target within the area around the hero.
    /// </summary>
    private static void BuildThrowableMoluses(PrefabLibrarySO library)
    {
        library.MolusTargetFreezePrefab = CreateThrowableMolusPrefab<MolusBaseBehaviour>("MolusTargetFreeze", TargettableAreaShapeEnum.Circle, 2);
        library.MolusTargetFreezePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 3;

        library.MolusTargetPermaFreezePrefab = CreateThrowableMolusPrefab<MolusBaseBehaviour>("MolusTargetPermaFreeze", TargettableAreaShapeEnum.Circle, 2);
        library.MolusTargetPermaFreezePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = -1;

        library.MolusTargetDipNetPrefab = CreateThrowableMolusPrefab<MolusDipnetBehaviour>("MolusTargetDipNet", TargettableAreaShapeEnum.Cross, 1);
        library.MolusTargetDipNetPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 2;

        library.MolusTargetWaterGunPrefab = CreateThrowableMolusPrefab<MolusWaterGunBehaviour>("MolusTargetWaterGun", TargettableAreaShapeEnum.DirectionLine, 3);
        library.MolusTargetWaterGunPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;
    }

    /// <summary>
    /// Movers leave the pool by Force, which asks for their removal, unless they turn back on its
    /// edge (AttemptNewDirection, with a path finding). The last four are only ever emitted.
    /// </summary>
    private static void BuildMovingMoluses(PrefabLibrarySO library)
    {
        library.MovingMolusFishPrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusFish");
        PrefabLibraryBuilder.AddMover<MoveableMolusFishBehaviour>(library.MovingMolusFishPrefab, 1, PathFindingOnObstacleEnum.AttemptNewDirection);
        library.MovingMolusFishPrefab.AddComponent<PathFindingBaseBehaviour>();
        library.MovingMolusFishPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;

        library.MovingMolusJellyPrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusJelly");
        PrefabLibraryBuilder.AddMover<MoveableMolusJellyfishBehaviour>(library.MovingMolusJellyPrefab, 1, PathFindingOnObstacleEnum.AttemptNewDirection);
        library.MovingMolusJellyPrefab.AddComponent<PathFindingBaseBehaviour>();
        library.MovingMolusJellyPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 2;

        // The crab walks out of the pool and goes on for NbMovesOutOfPool moves before leaving.
        library.MovingMolusCrabPrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusCrab");
        PrefabLibraryBuilder.AddMover<MoveableMolusCrabBehaviour>(library.MovingMolusCrabPrefab, 1, PathFindingOnObstacleEnum.Force);
        library.MovingMolusCrabPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;

        // The wave reads the ground it reaches: it rolls on over wild water for a few moves and
        // leaves on any other ground.
        library.MovingMolusSeaWavePrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusSeaWave");
        MoveableMolusSeaWaveBehaviour seaWave = PrefabLibraryBuilder.AddMover<MoveableMolusSeaWaveBehaviour>(library.MovingMolusSeaWavePrefab, 1, PathFindingOnObstacleEnum.Force);
        PrefabLibraryBuilder.SetSerializedField(seaWave, "IgnoreGroundType", false);
        PrefabLibraryBuilder.SetSerializedField(seaWave, "_onRaisedGround", PathFindingOnObstacleEnum.Force);
        PrefabLibraryBuilder.SetSerializedField(seaWave, "_onWildWaterGround", PathFindingOnObstacleEnum.Force);
        PrefabLibraryBuilder.SetSerializedField(seaWave, "_onWaterFloorGround", PathFindingOnObstacleEnum.Force);
        AddXMovesPerTurnEffect(library.MovingMolusSeaWavePrefab, 2, 1);

        library.MovingMolusDraughtPrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusDraught");
        PrefabLibraryBuilder.AddMover<MoveableMolusDraughtBehaviour>(library.MovingMolusDraughtPrefab, 1, PathFindingOnObstacleEnum.Force).DepopAfterXMoves = 4;
        AddXMovesPerTurnEffect(library.MovingMolusDraughtPrefab, 2, 1);

        // Three hops on the first turn, two on the next, then one: six at most.
        library.MovingMolusRicochetStonePrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusRicochetStone");
        PrefabLibraryBuilder.AddMover<MoveableMolusRicochetBehaviour>(library.MovingMolusRicochetStonePrefab, 3, PathFindingOnObstacleEnum.Force).DepopAfterXMoves = 6;
        library.MovingMolusRicochetStonePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;

        // One round of its path, then it is gone.
        library.MovingMolusBoomerangPrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MovingMolusBoomerang");
        PrefabLibraryBuilder.AddMover<MoveableMolusBoomerangBehaviour>(library.MovingMolusBoomerangPrefab, 1, PathFindingOnObstacleEnum.Force).DepopAfterXMoves = 13;
        library.MovingMolusBoomerangPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;

        // After its three moves the hook stays as a molus that the hero can pick up and throw.
        library.MovingMolusHookPrefab = CreateMovingMolusPrefab<MolusHookBehaviour>("MovingMolusHook");
        PrefabLibraryBuilder.AddMover<MoveableMolusHookBehaviour>(library.MovingMolusHookPrefab, 3, PathFindingOnObstacleEnum.Force);
        library.MovingMolusHookPrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 2;

        // The bomber boy's splash sends a wave forward and to each side, for two moves.
        library.MomoBomberBoyWavePrefab = CreateMovingMolusPrefab<MolusBaseBehaviour>("MomoBomberBoyWave");
        PrefabLibraryBuilder.AddMover<MoveableDepopablePoolObjectBehaviour>(library.MomoBomberBoyWavePrefab, 1, PathFindingOnObstacleEnum.Force).DepopAfterXMoves = 2;
        library.MomoBomberBoyWavePrefab.AddComponent<MolusEffectFreezeBehaviour>().LastForXTurns = 1;
    }

    #endregion

    #region Prefab kinds

    /// <summary>
    /// The SpriteRenderer is on the root, which the pool object controller reads first.
    /// </summary>
    private static GameObject CreatePoolObjectPrefab<TPopVisual>(string name) where TPopVisual : PoolObjectBasePopVisualBehaviour
    {
        GameObject prefab = PrefabLibraryBuilder.CreatePrefab(name);
        PrefabLibraryBuilder.AddSpriteRenderer(prefab, name, ScriptableObjectsManager.Settings.SwimmerSortingLayer);
        prefab.AddComponent<TPopVisual>();
        return prefab;
    }

    private static GameObject CreateStillMolusPrefab(string name)
    {
        GameObject prefab = CreatePoolObjectPrefab<MolusPopVisualBehaviour>(name);
        AddMolus<MolusBaseBehaviour>(prefab, MolusActivationTriggerEnum.OnEncounterHeroOnly, HeroSpecificMolusActivationModeEnum.None);
        return prefab;
    }

    private static GameObject CreateSizeMolusPrefab(string name, SizeChangeMolusEffectTypeEnum sizeChangedType)
    {
        GameObject prefab = CreateStillMolusPrefab(name);
        MolusEffectSizeChangedBehaviour sizeChanged = prefab.AddComponent<MolusEffectSizeChangedBehaviour>();
        sizeChanged.SizeChangedType = sizeChangedType;
        sizeChanged.LastForXTurns = -1;
        return prefab;
    }

    private static GameObject CreateThrowableMolusPrefab<TMolus>(string name, TargettableAreaShapeEnum shape, ushort radius) where TMolus : MolusBaseBehaviour
    {
        GameObject prefab = CreatePoolObjectPrefab<MolusPopVisualBehaviour>(name);
        TMolus molus = AddMolus<TMolus>(prefab, MolusActivationTriggerEnum.ByPlayerManualActivation, HeroSpecificMolusActivationModeEnum.ThrowOnTargets);
        molus.TargettableAreaShape = shape;
        molus.Radius = radius;
        return prefab;
    }

    /// <summary>
    /// A moving molus acts on any character it meets, hero or NPC, and never through the hero's own
    /// activation modes.
    /// </summary>
    private static GameObject CreateMovingMolusPrefab<TMolus>(string name) where TMolus : MolusBaseBehaviour
    {
        GameObject prefab = CreatePoolObjectPrefab<MovingMolusPopVisualBehaviour>(name);
        AddMolus<TMolus>(prefab, MolusActivationTriggerEnum.OnEncounterAnyCharacter, HeroSpecificMolusActivationModeEnum.None);
        return prefab;
    }

    private static TMolus AddMolus<TMolus>(GameObject prefab, MolusActivationTriggerEnum trigger, HeroSpecificMolusActivationModeEnum mode) where TMolus : MolusBaseBehaviour
    {
        TMolus molus = prefab.AddComponent<TMolus>();
        molus.ActivationTrigger = trigger;
        molus.HeroSpecificActivationMode = mode;
        return molus;
    }

    private static void AddXMovesPerTurnEffect(GameObject prefab, int nbMovesPerTurn, int lastForXTurns)
    {
        MolusEffectXMovesPerTurnBehaviour effect = prefab.AddComponent<MolusEffectXMovesPerTurnBehaviour>();
        effect.NbMovesPerTurn = nbMovesPerTurn;
        effect.LastForXTurns = lastForXTurns;
    }

    #endregion
}
