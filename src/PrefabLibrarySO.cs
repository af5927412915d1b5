/*
 * Asset that holds inspector-assigned prefab references, grouped under Header sections: particle
 * effects, decoration, ground and water, signs, hero, NPC, emitter, floating object, several Molus
 * groups, water shades, tutorial arrows and a test badge. It has no logic of its own; other code
 * reads these public fields, and any field left unassigned stays null. Because the type derives
 * from ScriptableObject, Unity serializes these public fields into the asset.
 */
using UnityEngine;

[System.Serializable]
public class PrefabLibrarySO : ScriptableObject
{
    // Particle Systems
    [Header("Particle Systems")]
    public GameObject DrownParticleSystem;
    /// <summary>
    /// A Header attribute only draws a label above the field it decorates. The fields after it
    /// appear under that label in the inspector until the next Header, with no effect at runtime.
    /// </summary>
    public GameObject FightParticleSystem;
    public GameObject SpeedParticleSystem;
    public GameObject RicochetParticleSystem;
    public GameObject ImpactParticleSystem;
    public GameObject SplashParticleSystem;
    public GameObject ThrowableDefaultTrail;
    public GameObject ThrowableSmallTrail;

    // Decoration
    [Header("Decoration")]
    public GameObject TiledDecoPrefab;
    public GameObject TiledDecoShadowPrefab;
    public GameObject TiledDecoWindPrefab;
    public GameObject TiledDecoSoftWindPrefab;
    public GameObject TiledShadowOnWaterPrefab;
    public GameObject FreeDecoPrefab;
    public GameObject FreeDecoShadowPrefab;
    public GameObject FreeDecoWindPrefab;
    public GameObject FreeDecoSoftWindPrefab;
    public GameObject CampfirePrefab;
    public GameObject BBQPrefab;

    // Ground & Water
    [Header("Ground & Water")]
    public GameObject GroundPrefab;
    public GameObject UndergroundPrefab;
    public GameObject WaterPool1Prefab;
    public GameObject WaterPool2Prefab;
    public GameObject WaterRiverPrefab;
    public GameObject WaterSeaPrefab;

    // Signs
    [Header("Signs")]
    public GameObject LadderPrefab;
    public GameObject PortalPrefab;
    public GameObject CornerPrefab;
    public GameObject LinePrefab;

    // Hero
    [Header("Hero")]
    public GameObject HeroPrefab;
    /// <summary>
    /// Each of these fields is independent, so every variant must be assigned on its own in the
    /// asset.
    /// </summary>
    public GameObject Hero1x2OnPoolBoardPrefab;
    public GameObject Hero1x2OnKayakPrefab;
    public GameObject Hero2x1OnPoolNoodlePrefab;

    // NPC
    [Header("NPC")]
    public GameObject NPCBreastStrokePrefab;
    public GameObject NPCBackStrokePrefab;
    public GameObject NPCPlungerPrefab;
    public GameObject NPCBomberBoyPrefab;
    public GameObject NPCStaticPrefab;
    public GameObject NPCLiloPrefab;
    public GameObject NPC1x2OnPoolBoardPrefab;
    public GameObject NPC1x2OnKayakPrefab;
    public GameObject NPC2x1OnPoolNoodlePrefab;

    // Emitter
    [Header("Emitter")]
    public GameObject EmitterRicochetManPrefab;
    public GameObject EmitterBoomerangManPrefab;
    public GameObject EmitterFisherManPrefab;
    public GameObject EmitterCrabPrefab;
    public GameObject EmitterSeaWavePrefab;
    public GameObject EmitterFishPrefab;
    public GameObject EmitterDraughtPrefab;

    // Floating Object
    [Header("Floating Object")]
    public GameObject FloatingObjectPrefab;

    // Molus
    [Header("Molus")]
    public GameObject Molus2MovePerTurnPrefab;
    public GameObject MolusHalfFreezePrefab;
    public GameObject MolusFreezeOncePrefab;
    public GameObject MolusFreezePrefab;
    public GameObject MolusPermaFreezePrefab;

    // Molus Target
    [Header("Molus Target")]
    public GameObject MolusTargetFreezePrefab;
    public GameObject MolusTargetPermaFreezePrefab;
    public GameObject MolusTargetDipNetPrefab;
    public GameObject MolusTargetWaterGunPrefab;

    // Molus Equipment
    [Header("Molus Equipment")]
    public GameObject MolusSize1x2PoolBoardPrefab;
    public GameObject MolusSize1x2KayakPrefab;
    public GameObject MolusSize2x1PoolNoodlePrefab;

    // Moving Molus
    [Header("Moving Molus")]
    public GameObject MovingMolusFishPrefab;
    public GameObject MovingMolusDraughtPrefab;
    public GameObject MovingMolusCrabPrefab;
    public GameObject MovingMolusJellyPrefab;
    public GameObject MovingMolusSeaWavePrefab;

    // Emitted only Molus
    [Header("Emitted Only Molus")]
    public GameObject MomoBomberBoyWavePrefab;
    public GameObject MovingMolusRicochetStonePrefab;
    public GameObject MovingMolusBoomerangPrefab;
    public GameObject MovingMolusHookPrefab;

    // Water shade
    [Header("Water shades")]
    public GameObject WaterCircleShade;

    // Tutorial
    [Header("Tutorial")]
    public GameObject TutorialArrow;
    public GameObject MolusTutorialArrow;

    // Test
    [Header("Test")]
    public GameObject BadgeWithFontPrefab;
}
