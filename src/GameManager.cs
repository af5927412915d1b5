/*
 * Runs one puzzle level on a tile grid: DoWaitSetupGame loads the map into Level and builds
 * controllers for every pool through GameView. Turns then alternate between DoAttemptMoveHero
 * (hero steps, portals, pickups) and DoStartComputerTurn (NPC and floating-object moves resolved
 * step by step), each ending by starting the other unless DoLose or DoWaitWin takes over. State is
 * shared through Level, the per-pool controller dictionaries read at CurrentPoolId, the inventory
 * slot array and a set of checkpoint clones that SaveCheckPoint fills (here after each portal
 * arrival) and RestoreCheckPoint copies back on loss. Moves are first planned as forseen tiles,
 * crashes, drownings and tile layouts, and only then animated and applied. GamePage receives UI
 * updates, GameView drives visuals and camera, and user data records goals and stats on a win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Only one manager per GameObject; Awake reads GamePage and GameView from this same GameObject, so
/// both must sit beside it.
/// </summary>
[DisallowMultipleComponent]
public class GameManager : MonoBehaviour
{
    #region Variables

    #region Controllers

    #region External

    /// <summary>
    /// Object from which Awake takes the SoundManager and TmxController; the lazy SoundManager
    /// property finds it by the settings tag when this reference is null.
    /// </summary>
    [Header("External Controllers")]
    public GameObject GlobalControllers;

    #endregion External

    #region Internal

    /// <summary>
    /// Reference set by BOTH Setter and Getter : 
    /// like HeroController property but with more complex setter cause it has events
    /// </summary>
    private HeroController _heroController;

    #endregion Internal

    #endregion Controllers
    
    #region Internal Controllers

    /// <summary>
    /// Taken from this GameObject in Awake; receives every UI update: move counter, molus buttons,
    /// objective indicators, win and loss screens.
    /// </summary>
    private GamePage _gamePage;
    /// <summary>
    /// Also taken from this GameObject; instantiates item views and runs camera moves, tile
    /// highlights and drown, exit and depop animations.
    /// </summary>
    private GameView _gameView;
    /// <summary>
    /// Read directly in many places; the SoundManager property below refills it lazily when it is
    /// null.
    /// </summary>
    private SoundManager _soundManager;
    /// <summary>
    /// Loads the tile map and builds Level in DoWaitSetupGame.
    /// </summary>
    private TmxController _tmxController;

    #endregion Internal Controllers

    #region Do move

    /// <summary>
    /// In input order
    /// </summary>
    private PoolObjectController[] _activableMoluses;

    /// <summary>
    /// Used when a manual molus has been selected
    /// </summary>
    private int _activatingMolusIndex;

    /// <summary>
    /// Counts accepted move inputs, not steps: DoAttemptMoveHero increments it only on step 1 of an
    /// input. The checkpoint saves and restores it, and DoWaitWin reports it in stats.
    /// </summary>
    private int _nbMoveInputs;

    /// <summary>
    /// Set when a move ends with the hero on a portal and the camera zooms there; the next move
    /// attempt clears it and sends the camera back to its saved settings.
    /// </summary>
    private bool _isHeroOnPortal;

    /// <summary>
    /// Used when a manual molus has been selected and need to handle asynchronous user target selection input
    /// </summary>
    private GenericHolder<TileCoordinates> _targetTileCoords;

    #endregion Do move

    /// <summary>
    /// Clones of the current pool's NPCs on the CheckPoint layer. Null until the first
    /// SaveCheckPoint, and RestoreCheckPoint and DoLose read that null as "no checkpoint yet".
    /// </summary>
    private List<NPCController> _checkPointNPCControllers;

    /// <summary>
    /// Clones of the pool's floating objects, including those emitted by NPCs, whose clones are
    /// also rewired into the matching NPC clones.
    /// </summary>
    private List<PoolObjectController> _checkPointFloatingObjectControllers;

    /// <summary>
    /// Same layout as the inventory: a slot array in which null marks an empty slot.
    /// </summary>
    private PoolObjectController[] _checkPointActivableMoluses;

    /// <summary>
    /// Filled only when the level has more than one goal; with a single goal nothing is saved or
    /// restored for goals.
    /// </summary>
    private List<AimedGoal> _checkPointAimedGoals;

    /// <summary>
    /// Move counter at save time, copied back into _nbMoveInputs and the moves panel on restore.
    /// </summary>
    private int _checkPointNbMoveInput;

    /// <summary>
    /// Hero tile and facing at save time; the hero is rebuilt from the default prefab there on
    /// restore, so an active molus effect is not part of the checkpoint.
    /// </summary>
    private TileCoordinates _checkPointHeroTile;

    private DirectionEnum _checkPointHeroDirection;

    #endregion Variables

    #region Accessors

    /// <summary>
    /// Level, its grounds, current pool and its TiledItems can be modified!
    /// </summary>
    public Level Level { get; private set; }

    /// <summary>
    /// Key into every per-pool dictionary; set only through ChangeCurrentPool, which checks that
    /// the pool exists first.
    /// </summary>
    public int CurrentPoolId { get; private set; }

    /// <summary>
    /// Reference by its Getter/Setter : 
    /// object referenced by both HeroController variable and HeroController property.
    /// </summary>
    public HeroController HeroController
    {
        get { return _heroController; }

        // Swapping the hero moves the three molus-effect handlers from the old instance to the new
        // one, so the old hero stops calling back and the new one is never subscribed twice;
        // OnDestroy assigns null to unsubscribe.
        private set
        {
            if (_heroController != null)
            {
                _heroController.OnActiveMolusEffectRemovedEvent -= HeroController_OnMolusEffectRemovedEvent;
                _heroController.OnActiveMolusEffectSetupEvent -= HeroController_OnMolusEffectAppliedEvent;
                _heroController.OnMolusEffectLastForXTurnsChangedEvent -= HeroController_OnMolusEffectLastForXTurnsChangedEvent;
            }

            _heroController = value;

            if (_heroController != null)
            {
                _heroController.OnActiveMolusEffectRemovedEvent += HeroController_OnMolusEffectRemovedEvent;
                _heroController.OnActiveMolusEffectSetupEvent += HeroController_OnMolusEffectAppliedEvent;
                _heroController.OnMolusEffectLastForXTurnsChangedEvent += HeroController_OnMolusEffectLastForXTurnsChangedEvent;
            }
        }
    }

    /// <summary>
    /// Per pool id, a Level.Width by Level.Height grid of water controllers indexed [x, y], with
    /// null wherever the pool has no water tile.
    /// </summary>
    public Dictionary<int, WaterController[,]> WaterControllers { get; private set; }

    /// <summary>
    /// Portals of every pool in one list; DoTakePortal finds a destination by PortalId across the
    /// whole list.
    /// </summary>
    public List<PortalController> PortalControllers { get; private set; }

    /// <summary>
    /// NPC controllers per pool id; CurrentPoolNPCs returns the live list for the current pool, so
    /// removals through it change this dictionary.
    /// </summary>
    public Dictionary<int, List<NPCController>> NPCControllers { get; private set; }

    /// <summary>
    /// Controlled floating objects (entity type Object) per pool id; other pool items keep only a
    /// view, and their model entries are queried through the FromModel methods.
    /// </summary>
    public Dictionary<int, List<PoolObjectController>> FloatingObjectControllers { get; private set; }

    /// <summary>
    /// To be used when changing chapter - level and thus regenerating pools
    /// </summary>
    public Dictionary<int, List<AbstractBasePopVisualBehaviour>> PoolDecoPopBehaviours { get; private set; }

    /// <summary>
    /// Tiled currently selected with mouse (null if none)
    /// </summary>
    public GenericHolder<TileCoordinates> CurrentlySelectedTileCoords { get; private set; }

    #endregion Accessors

    #region Methods

    /// <summary>
    /// Replaces the checkpoint with clones of the current pool's state. Earlier checkpoint clones
    /// are destroyed first; then the hero tile and facing, every NPC with any object it emitted,
    /// the remaining floating objects, the inventory, the goals (when more than one) and the move
    /// counter are copied. Clones live on the CheckPoint layer and are not added to the live
    /// per-pool lists.
    /// </summary>
    public void SaveCheckPoint()
    {
        if (_checkPointNPCControllers != null)
        {
            foreach (var npcController in _checkPointNPCControllers)
            {
                // DestroyImmediate removes the old clones at once, before the new ones are created
                // in the same frame.
                DestroyImmediate(npcController.gameObject);
            }

            _checkPointNPCControllers.Clear();
        }

        if (_checkPointFloatingObjectControllers != null)
        {
            foreach (var poolObjectController in _checkPointFloatingObjectControllers)
            {
                DestroyImmediate(poolObjectController.gameObject);
            }

            _checkPointFloatingObjectControllers.Clear();
        }

        if (_checkPointActivableMoluses != null)
        {
            // Empty slots were saved as null and are skipped.
            for (var molusIndex = 0; molusIndex < NbInventorySlotsInLevel; molusIndex++)
            {
                var molusPoolObjectController = _checkPointActivableMoluses[molusIndex];
                if (molusPoolObjectController != null)
                {
                    DestroyImmediate(molusPoolObjectController.gameObject);
                }
            }

            _checkPointActivableMoluses = null;
        }

        // saving Hero
        _checkPointHeroTile = HeroController.CurrentCoordinates;
        _checkPointHeroDirection = HeroController.CurrentDirection;

        // cloning pools' PoolObjectControllers
        _checkPointNPCControllers = new List<NPCController>();
        _checkPointFloatingObjectControllers = new List<PoolObjectController>();

        var emittedPoolObjects = new List<PoolObjectController>();

        // Emitted objects are cloned alongside their NPC so the two clones can be wired to each
        // other; the live originals are remembered so the floating-object pass below doesn't clone
        // them a second time.
        foreach (var npcController in NPCControllers[CurrentPoolId])
        {
            var npcControllerClone = npcController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);
            var emittedPoolObject = npcController.GetRegisteredEmittedIfAny();
            if (emittedPoolObject != null)
            {
                emittedPoolObjects.Add(emittedPoolObject);

                var emittedPoolObjectClone = emittedPoolObject.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);
                // Points the NPC clone at the emitted clone instead of the live emitted object.
                npcControllerClone.RewireRegisteredEmitted(emittedPoolObjectClone);

                _checkPointFloatingObjectControllers.Add(emittedPoolObjectClone);
            }

            _checkPointNPCControllers.Add(npcControllerClone);
        }

        foreach (var poolObjectController in FloatingObjectControllers[CurrentPoolId])
        {
            // Skips objects already cloned as emitted by an NPC; for example an object emitted by
            // NPC A appears in the floating list too but is cloned once, during A's pass.
            if (!emittedPoolObjects.Contains(poolObjectController))
            {
                _checkPointFloatingObjectControllers.Add(poolObjectController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint));
            }
        }

        // cloning activable Moluses
        _checkPointActivableMoluses = new PoolObjectController[NbInventorySlotsInLevel];
        // Empty slots stay null so slot indexes still line up with the inventory buttons on
        // restore.
        for (var molusIndex = 0; molusIndex < NbInventorySlotsInLevel; molusIndex++)
        {
            var molusPoolObjectController = _activableMoluses[molusIndex];
            if (molusPoolObjectController != null)
            {
                _checkPointActivableMoluses[molusIndex] = molusPoolObjectController.InstanciateCloneOnLayer(PoolLayerEnum.CheckPoint);
            }
        }

        // cloning AimedGoals
        if (Level.Goals.Count > 1)
        {
            // New AimedGoal instances, so the saved list holds objects of its own rather than the
            // live goals.
            _checkPointAimedGoals = new List<AimedGoal>();
            foreach (var goal in Level.Goals)
            {
                _checkPointAimedGoals.Add(new AimedGoal(goal));
            }
        }

        // saving counters
        _checkPointNbMoveInput = _nbMoveInputs;
    }

    /// <summary>
    /// Rolls the current pool back to the last checkpoint, or plays an error sound when none was
    /// saved. Live NPCs, floating objects and inventory entries are destroyed and rebuilt as
    /// Pool-layer clones of the saved clones, so the checkpoint itself stays intact and can be
    /// restored again. The hero is reset to the default prefab at the saved tile, goals and the
    /// move counter are copied back, and the pool entry animation is awaited before GamePage is
    /// told, as after a portal.
    /// </summary>
    public IEnumerator RestoreCheckPoint()
    {
        if (_checkPointNPCControllers != null)
        {
            // reseting to save values
            HeroController.ForceRemoveActiveMolusEffect(false);

            // respawning default Hero at checkpoint
            HeroController.UpdatePrefabAtNewCoordinatesAndDirection(ScriptableObjectsManager.PrefabLibrary.HeroPrefab, _checkPointHeroTile, _checkPointHeroDirection);
            // Uses the SoundManager property, which looks the component up again if the field is
            // null.
            SoundManager.PlayTookPortalSound();

            // flusing current NPCControllers
            if (NPCControllers[CurrentPoolId] != null)
            {
                // Everything in the current pool is destroyed rather than matched against the
                // save, then recreated from it below.
                foreach (var npcController in NPCControllers[CurrentPoolId])
                {
                    DestroyImmediate(npcController.gameObject);
                }

                NPCControllers[CurrentPoolId].Clear();
            }

            // flusing current FloatingObjectControllers
            if (FloatingObjectControllers[CurrentPoolId] != null)
            {
                foreach (var poolObjectController in FloatingObjectControllers[CurrentPoolId])
                {
                    DestroyImmediate(poolObjectController.gameObject);
                }

                FloatingObjectControllers[CurrentPoolId].Clear();
            }

            // instanciating NPCControllers and FloatingObjectControllers from save
            var emittedPoolObjects = new List<PoolObjectController>();

            // The emitted-object pairing from SaveCheckPoint is repeated: each saved NPC clone and
            // its emitted clone are cloned onto the Pool layer and rewired, and the saved emitted
            // clones are recorded so the loop below skips them.
            foreach (var npcController in _checkPointNPCControllers)
            {
                var npcControllerClone = npcController.InstanciateCloneOnLayer(PoolLayerEnum.Pool);

                var emittedPoolObject = npcController.GetRegisteredEmittedIfAny();
                if (emittedPoolObject != null)
                {
                    emittedPoolObjects.Add(emittedPoolObject);

                    var emittedPoolObjectClone = emittedPoolObject.InstanciateCloneOnLayer(PoolLayerEnum.Pool);
                    emittedPoolObjectClone.PopBehaviour.Init(); // instantly display object
                    npcControllerClone.RewireRegisteredEmitted(emittedPoolObjectClone);

                    FloatingObjectControllers[CurrentPoolId].Add(emittedPoolObjectClone);
                }

                npcControllerClone.PopBehaviour.Init(); // instantly display CharacterController
                NPCControllers[CurrentPoolId].Add(npcControllerClone);
            }

            // The saved floating list holds the emitted clones too; comparing against the emitted
            // objects of the saved NPC clones keeps them from being created twice.
            foreach (var floatingObject in _checkPointFloatingObjectControllers)
            {
                if (!emittedPoolObjects.Contains(floatingObject))
                {
                    var floatingObjectClone = floatingObject.InstanciateCloneOnLayer(PoolLayerEnum.Pool);
                    floatingObjectClone.PopBehaviour.Init(); // instantly display object
                    FloatingObjectControllers[CurrentPoolId].Add(floatingObjectClone);
                }
            }

            // flusing current ActivableMoluses
            for (var molusIndex = 0; molusIndex < NbInventorySlotsInLevel; molusIndex++)
            {
                // Each filled slot loses its button and is nulled before its object is destroyed,
                // leaving every slot empty for the rebuild below.
                var molusPoolObjectController = _activableMoluses[molusIndex];
                if (molusPoolObjectController != null)
                {
                    _gamePage.RemoveMolusButtonAtIndex(molusIndex);
                    _activableMoluses[molusIndex] = null;

                    DestroyImmediate(molusPoolObjectController.gameObject);
                }
            }

            // instanciating ActivableMoluses from save
            for (var molusIndex = 0; molusIndex < NbInventorySlotsInLevel; molusIndex++)
            {
                // Slots are restored at the same indexes, with buttons showing the sprite and
                // remaining activation count carried by the clone.
                var molusPoolObjectController = _checkPointActivableMoluses[molusIndex];
                if (molusPoolObjectController != null)
                {
                    var molusPoolObjectControllerClone = molusPoolObjectController.InstanciateCloneOnLayer(PoolLayerEnum.Pool);
                    _activableMoluses[molusIndex] = molusPoolObjectControllerClone;

                    _gamePage.AddMolusButton(molusIndex, molusPoolObjectControllerClone.MolusSprite, molusPoolObjectControllerClone.MolusBehaviour.NumberOfActivation);
                }
            }

            // restoring AimedGoal
            if (Level.Goals.Count > 1)
            {
                // Replaces the live goal contents with fresh copies of the saved goals, so the
                // saved list can serve further restores.
                Level.Goals.Clear();

                foreach (var checkPointGoal in _checkPointAimedGoals)
                {
                    var clonedGoal = new AimedGoal(checkPointGoal);
                    Level.Goals.Add(clonedGoal);

                    // Indicators are refreshed with the saved completion for goals other than
                    // index 0 that aren't completed, which puts WillSucceed or WillFail marks back
                    // to their state at save time.
                    if (clonedGoal.Index != 0 && clonedGoal.GoalCompletion != GoalCompletionEnum.Completed)
                    {
                        _gamePage.UpdateObjectiveIndicators(clonedGoal.Index, clonedGoal.GoalCompletion);
                    }
                }
            }

            // updating counters
            _nbMoveInputs = _checkPointNbMoveInput;
            _gamePage.UpdateNbMovesPanel(_checkPointNbMoveInput);

            // re-awaking Hero
            yield return StartCoroutine(DoWaitEnterCurrentPool(true));
            // Called after the entry animation finishes, the same call DoTakePortal makes after an
            // arrival.
            _gamePage.OnPlayerTakePortal();
        }
        else
        {
            // No checkpoint: nothing is destroyed or restored.
            _soundManager.PlayErrorSound(1);
        }
    }

    #region MonoBehaviour methods

    /// <summary>
    /// Caches components; _targetTileCoords is created here because molus targeting sets and polls
    /// it during any throw.
    /// </summary>
    private void Awake()
    {
        _gamePage = gameObject.GetComponent<GamePage>();
        _gameView = gameObject.GetComponent<GameView>();
        _soundManager = GlobalControllers.SafeGetComponent<SoundManager>();
        _tmxController = GlobalControllers.SafeGetComponent<TmxController>(false);
        _targetTileCoords = new GenericHolder<TileCoordinates>();
    }

    /// <summary>
    /// Lazy accessor: when the cached SoundManager is null it first finds GlobalControllers by the
    /// settings tag (if that reference is also null) and then reads the component again.
    /// </summary>
    private SoundManager SoundManager
    {
        get
        {
            if (_soundManager == null)
            {
                if (GlobalControllers == null)
                {
                    GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
                }

                _soundManager = GlobalControllers.SafeGetComponent<SoundManager>();
            }

            return _soundManager;
        }
    }

    /// <summary>
    /// Assigning null runs the HeroController setter, which unsubscribes the three hero event
    /// handlers.
    /// </summary>
    private void OnDestroy()
    {
        HeroController = null;
    }

    #endregion MonoBehaviour methods

    /// <summary>
    /// Builds a level: waits for the map of the user's current chapter and level to load, creates
    /// Level from it, resets the move counter, sets goals from saved user data, makes an empty
    /// inventory of the level's slot count, instantiates all pools and enters pool 1. Order
    /// matters: goal setup and the inventory size both read Level, and ChangeCurrentPool needs
    /// Level's pools.
    /// </summary>
    public IEnumerator DoWaitSetupGame()
    {
        yield return StartCoroutine(_tmxController.DoWaitLoadTmxMap(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel));

        Level = _tmxController.LoadCurrentLevel();

        _nbMoveInputs = 0;

        SetUpAimedGoalsCompletion();

        _activableMoluses = new PoolObjectController[NbInventorySlotsInLevel];
        for (var molusIndex = 0; molusIndex < NbInventorySlotsInLevel; molusIndex++)
        {
            _activableMoluses[molusIndex] = null;
        }

        // -1 means no manual molus is being activated; AttemptManualMolusActivation compares input
        // indexes against it.
        _activatingMolusIndex = -1;

        SetupLevel();
        // Pool 1 is the starting pool; ChangeCurrentPool throws if the level has no pool with that
        // id.
        ChangeCurrentPool(1, true);

        // Chapter 1, level 1 shows the move tutorial arrow; DoStartPlayerTurn hides it once a move
        // has been accepted.
        if (Level.Chapter == 1 && Level.Number == 1)
        {
            StartCoroutine(_gameView.DoDisplayMoveTutorialArrow());
        }

        yield return true;
    }

    /// <summary>
    /// Starts exit animations for the hero and every NPC, floating object and deco of the given
    /// pool, then starts GameView's exit without waiting; DoTakePortal calls it only when the
    /// destination lies in another pool.
    /// </summary>
    public void ExitPool(int poolId)
    {
        HeroController.PopBehaviour.AnimateOnExitPool();
        foreach (var npcController in NPCControllers[poolId])
        {
            npcController.PopBehaviour.AnimateOnExitPool();
        }

        foreach (var floatingObject in FloatingObjectControllers[poolId])
        {
            floatingObject.PopBehaviour.AnimateOnExitPool();
        }

        foreach (AbstractBasePopVisualBehaviour decoPopBehaviour in PoolDecoPopBehaviours[poolId])
        {
            decoPopBehaviour.AnimateOnExitPool();
        }

        StartCoroutine(_gameView.DoWaitExitPool(poolId));
    }

    /// <summary>
    /// Starts the camera move to the current pool's saved position and zoom first, so the optional
    /// pop-in animations run while the camera moves, then waits only for the camera coroutine.
    /// </summary>
    public IEnumerator DoWaitEnterCurrentPool(bool animateOnEnterPool)
    {
        var waitCameraModifications = StartCoroutine(_gameView.DoWaitEnterCurrentPool(Level.GetPool(CurrentPoolId).CameraPos, Level.GetPool(CurrentPoolId).CameraZoomLevel));

        // False after a portal within the same pool, where everything is already on screen.
        if (animateOnEnterPool)
        {
            HeroController.PopBehaviour.AnimateOnEnterPool();
            foreach (var npcController in NPCControllers[CurrentPoolId])
            {
                npcController.PopBehaviour.AnimateOnEnterPool();
            }

            foreach (var floatingObject in FloatingObjectControllers[CurrentPoolId])
            {
                floatingObject.PopBehaviour.AnimateOnEnterPool();
            }

            foreach (AbstractBasePopVisualBehaviour decoPopBehaviour in PoolDecoPopBehaviours[CurrentPoolId])
            {
                decoPopBehaviour.AnimateOnEnterPool();
            }
        }

        yield return waitCameraModifications;
    }

    #region Setup

    /// <summary>
    /// Instantiates views and controllers for the whole level: grounds, then per pool its water
    /// grid, floating items, NPCs and decos, then level-wide decos, portals and the hero. Every
    /// pool is built up front and shown at once through Init; ExitPool and DoWaitEnterCurrentPool
    /// later animate pools in and out. Logs an error and builds nothing when Level or its pools are
    /// null.
    /// </summary>
    private void SetupLevel()
    {
        if (Level != null && Level.Pools != null)
        {
            // Fresh collections on each call, so a second call drops the references to controllers
            // of the previous level.
            PortalControllers = new List<PortalController>();
            WaterControllers = new Dictionary<int, WaterController[,]>();
            NPCControllers = new Dictionary<int, List<NPCController>>();
            FloatingObjectControllers = new Dictionary<int, List<PoolObjectController>>();
            PoolDecoPopBehaviours = new Dictionary<int, List<AbstractBasePopVisualBehaviour>>();

            _gameView.ResetCurrentLevel();

            // static
            for (var i = 0; i < Level.Width; i++)
            {
                // Grounds exist once per level, not per pool, and get no controller.
                for (var j = 0; j < Level.Height; j++)
                {
                    var ground = Level.Grounds[i, j];
                    if (ground != null)
                    {
                        _gameView.SetupUncontrolledItem<Ground>(ground, PoolLayerEnum.Level);
                    }
                }
            }

            // Pool-dependent
            foreach (var pool in Level.Pools)
            {
                // The water grid has the full level size for every pool; tiles without water stay
                // null, which IsOutOfCurrentPoolFromModel treats as outside the pool.
                WaterControllers[pool.Id] = new WaterController[Level.Width, Level.Height];

                for (var i = 0; i < Level.Width; i++)
                {
                    for (var j = 0; j < Level.Height; j++)
                    {
                        var waterItem = pool.Water[i, j];
                        if (waterItem != null)
                        {
                            WaterControllers[pool.Id][i, j] = _gameView.SetupControlledItem<WaterController, TiledItem>(waterItem);
                        }
                    }
                }

                FloatingObjectControllers[pool.Id] = new List<PoolObjectController>();
                if (pool.Items != null)
                {
                    foreach (var floatingItem in pool.Items)
                    {
                        // Only Object entities get a PoolObjectController; lines, corners and
                        // other items get just a view, while pool.Items still holds their model
                        // entries for the FromModel queries.
                        switch (floatingItem.Entity.EntityType)
                        {
                            case EntityTypeEnum.Object:
                                FloatingObjectControllers[pool.Id].Add(_gameView.SetupControlledItem<PoolObjectController, PoolObject>(floatingItem as PoolObject));
                                break;
                            default:
                                _gameView.SetupUncontrolledItem<TiledItem>(floatingItem, PoolLayerEnum.Pool);
                                break;
                        }
                    }
                }

                NPCControllers[pool.Id] = new List<NPCController>();
                if (pool.Characters != null)
                {
                    foreach (var character in pool.Characters)
                    {
                        NPCControllers[pool.Id].Add(_gameView.SetupControlledItem<NPCController, Character>(character));
                    }
                }

                PoolDecoPopBehaviours[pool.Id] = new List<AbstractBasePopVisualBehaviour>();
                if (pool.Decos != null)
                {
                    foreach (var poolDeco in pool.Decos)
                    {
                        PoolDecoPopBehaviours[pool.Id].Add(_gameView.SetupPopableUncontrolledItem<BaseItem>(poolDeco, PoolLayerEnum.Pool));
                    }
                }

                // Init runs after every item of the pool exists, showing them immediately instead
                // of with a pop animation.
                foreach (var npcController in NPCControllers[pool.Id])
                {
                    npcController.PopBehaviour.Init(); // instantly display CharacterController
                }

                foreach (var poolObjectController in FloatingObjectControllers[pool.Id])
                {
                    poolObjectController.PopBehaviour.Init(); // instantly display BasePoolObjectController
                }

                foreach (var floatingObject in PoolDecoPopBehaviours[pool.Id])
                {
                    floatingObject.Init(); // instantly display deco
                }
            }

            // Pool-independent
            if (Level.Decos != null)
            {
                foreach (var deco in Level.Decos)
                {
                    _gameView.SetupUncontrolledItem<BaseItem>(deco, PoolLayerEnum.Level);
                }
            }

            // Portals are built once for the level even though each belongs to a pool through
            // Item.PoolId.
            if (Level.Portals != null)
            {
                foreach (var portal in Level.Portals)
                {
                    PortalControllers.Add(_gameView.SetupControlledItem<PortalController, Portal>(portal));
                }
            }

            if (Level.Hero != null)
            {
                // Assigning through the property subscribes the molus-effect handlers.
                HeroController = _gameView.SetupControlledItem<HeroController, Character>(Level.Hero);
                HeroController.PopBehaviour.Init(); // instantly display hero
            }
        }
        else
        {
            DebugHelper.LogError("SetupLevel : level or its pool are null");
        }
    }

    /// <summary>
    /// Switches the pool that CurrentPoolNPCs, CurrentPoolFloatingObjects and every current-pool
    /// query read. Throws when Level has no pool with that id, leaving CurrentPoolId unchanged.
    /// </summary>
    public void ChangeCurrentPool(int poolId, bool setSpritesAlphaTo0 = true)
    {
        if (Level.GetPool(poolId) == null)
        {
            throw new Exception("ChangeCurrentPool : pool id " + poolId + " is null");
        }

        CurrentPoolId = poolId;
    }

    #endregion Setup

    #region Player turn / input

    /// <summary>
    /// Begins the player's turn: checks whether the hero can move at all, and only when it can does
    /// GamePage enable input. When it can't, the skip coroutine has already started the computer
    /// turn or the loss.
    /// </summary>
    public IEnumerator DoStartPlayerTurn()
    {
        // The bool wrapper exposes the value DoSkipPlayerTurnIfCannotMove yields last as Value
        // once the coroutine ends.
        var skipPlayerTurn = this.StartCoroutine<bool>(DoSkipPlayerTurnIfCannotMove());
        yield return skipPlayerTurn.coroutine;

        if (!skipPlayerTurn.Value)
        {
            _gamePage.StartPlayerTurn();
        }

        // player tutorial level 1
        if (Level.Chapter == 1 && Level.Number == 1 && _nbMoveInputs > 0)
        {
            // Hidden on any turn start after at least one accepted move in chapter 1, level 1.
            _gameView.HideMoveTutorialArrow();
        }
    }

    /// <summary>
    /// Checks step 1 of a move. A hero that can't move loses at once when it will skip every turn
    /// from now on; otherwise it waits the settings' skip duration, ends its turn and hands over to
    /// the computer turn. Yields true in both skip cases and false when the hero can move.
    /// </summary>
    private IEnumerator DoSkipPlayerTurnIfCannotMove()
    {
        var mustSkip = false;

        if (!HeroController.CanMove(1))
        {
            // Clears GamePage's waiting action, since no input will be taken this turn.
            _gamePage.RemoveWaitingAction();

            mustSkip = true;

            if (HeroController.WillSkipTurnForever)
            {
                // Started, not awaited, so the result is yielded right after.
                StartCoroutine(DoLose());
            }
            else
            {
                yield return new WaitForSeconds(ScriptableObjectsManager.Settings.SkipPlayerTurnDuration);
                HeroController.EndTurn();
                StartCoroutine(DoStartComputerTurn());
            }
        }

        // This final yield is the result callers read.
        yield return mustSkip;
    }

    #endregion Player turn / input

    #region Checks and actions

    /// <summary>
    /// Takes a portal. A positive DestinationId moves the hero to the portal with that PortalId,
    /// switching pools when needed, and saves a checkpoint at the arrival; zero or less is the
    /// level exit and leads to DoWaitWin. Throws when no portal has the destination id, and
    /// SingleOrDefault also throws when several share it.
    /// </summary>
    private IEnumerator DoTakePortal(PortalController originPortal)
    {
        if (originPortal.Item.DestinationId > 0)
        {
            var destinationPortal = PortalControllers.SingleOrDefault(p => p.Item.PortalId == originPortal.Item.DestinationId);
            if (destinationPortal == null)
            {
                throw new Exception("DoTakePortal : destination's portal is null");
            }

            // Hero reset before moving to gain Animation time
            HeroController.ForceRemoveActiveMolusEffect(false);

            // The hero gets the default prefab on the destination's water tile, facing its arrival
            // direction, before any animation starts.
            HeroController.UpdatePrefabAtNewCoordinatesAndDirection(ScriptableObjectsManager.PrefabLibrary.HeroPrefab, destinationPortal.GetWaterTile(), destinationPortal.GetArrivalDirection());

            // A portal within the same pool skips the exit and pop-in animations; only the camera
            // moves.
            var isInSamePool = destinationPortal.Item.PoolId == originPortal.Item.PoolId;
            if (!isInSamePool)
            {
                ExitPool(CurrentPoolId);
            }

            ChangeCurrentPool(destinationPortal.Item.PoolId);

            SoundManager.PlayTookPortalSound();
            yield return StartCoroutine(DoWaitEnterCurrentPool(!isInSamePool));

            // Saved after the entry animation, so the checkpoint holds the hero at the arrival
            // tile and the destination pool's objects.
            SaveCheckPoint();

            _gamePage.OnPlayerTakePortal();
        }
        else
        {
            yield return StartCoroutine(DoWaitWin());
        }

        yield return null;
    }

    /// <summary>
    /// Marks the swim-out goal completed (the hero swam out) and keeps its id and those of goals set to WillSucceed; these are saved
    /// as mission completion and counted in stats. Single throws unless exactly one goal is
    /// swim-out only.
    /// </summary>
    private IEnumerator DoWaitWin()
    {
        // The camera zoom onto the hero runs while the bookkeeping below goes on.
        var heroPosition = GameDataHelper.GetPositionFromTiledItem(HeroController.Item);

        StartCoroutine(_gameView.DoWaitZoomCameraTo(heroPosition, 0.2f, 0.85f, 6f, false));

        // save the goals completion
        var isSwimOutOnlyGoalCompleted = false;

        // add unique ids inside list, linked to sprite
        var completedGoalsUniqueIds = new List<int>();

        // Setup is asked to mark the swim-out goal Completed; its id is added only if the goal
        // then reports Completed.
        var swimOutOnlyGoal = Level.Goals.Single(e => e.IsSwimOutOnly());
        swimOutOnlyGoal.Setup(GoalCompletionEnum.Completed);
        if (swimOutOnlyGoal.GoalCompletion == GoalCompletionEnum.Completed)
        {
            isSwimOutOnlyGoalCompleted = true;
            completedGoalsUniqueIds.Add(swimOutOnlyGoal.UniqueId);
        }

        // Goals already at WillSucceed count as completed on a win; goals at WillFail or any other
        // state are not saved.
        completedGoalsUniqueIds.AddRange(Level.Goals
                                              .Where(e => e.GoalCompletion == GoalCompletionEnum.WillSucceed)
                                              .Select(g => g.UniqueId));

        if (completedGoalsUniqueIds.Count > 0)
        {
            UserDataManager.UpdateUserMissionCompletion(Level.Chapter, Level.Number, completedGoalsUniqueIds);
            UserDataManager.SaveUserMissionCompletion();
        }

        // save stats data
        if (StoreManager.HasStats)
        {
            // Trophy counters: the first becomes 1 when the swim-out goal is completed, the second
            // counts WillSucceed goals. For example a completed swim-out goal, one WillSucceed and
            // one WillFail goal give 1 and 1, with completedGoalsUniqueIds.Count at 2.
            var lezardOnTheBeachTrophy = 0;
            var inspectorGadgetTrophy = 0;

            foreach (var goal in Level.Goals)
            {
                if (goal.IsSwimOutOnly() && goal.GoalCompletion == GoalCompletionEnum.Completed)
                {
                    lezardOnTheBeachTrophy = 1;
                }
                else if (goal.GoalCompletion == GoalCompletionEnum.WillSucceed)
                {
                    inspectorGadgetTrophy++;
                }
            }

            UserDataManager.CheckUserStatDataConsistency();
            UserDataManager.UpdateUserStatData(_nbMoveInputs, completedGoalsUniqueIds.Count, 1, lezardOnTheBeachTrophy, inspectorGadgetTrophy);
            UserDataManager.SaveUserStatData();
        }

        // review ask
        if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == 1 && !UserDataManager.UserAppData.HasFinishedLevel1)
        {
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
        }

        // Keeps the stored version equal to Application.version; it is written by the single save
        // below.
        if (UserDataManager.UserAppData.LastVersionNbUsed != Application.version)
        {
            UserDataManager.UserAppData.LastVersionNbUsed = Application.version;
        }

        // Rating thresholds are checked only after a win that completed the swim-out goal; the
        // since-last-update counter is incremented on each such win, before the comparison.
        if (isSwimOutOnlyGoalCompleted)
        {
            var nbLevelsCompleted = UserDataManager.GetNumberOfLevelsCompleted();
            var nbLevelsCompletedSinceLastUpdate = UserDataManager.IncrementNbLevelsWonSinceLastUpdate();

            // All three must hold: enough levels completed overall, enough won since the last
            // update, and the flag not yet set; setting it here is then saved below.
            if (nbLevelsCompleted >= ScriptableObjectsManager.Settings.NbLevelsWonToAskForRating
                && nbLevelsCompletedSinceLastUpdate >= ScriptableObjectsManager.Settings.NbLevelsWonSinceLastUpdateToAskForRating
                && !UserDataManager.UserAppData.HasBeenAskedToRateThisVersion)
            {
                UserDataManager.UserAppData.HasBeenAskedToRateThisVersion = true;
            }
        }

        // One save covers the level-1 flag, version and rating flag edits above.
        UserDataManager.SaveUserAppData();

        // Started, not awaited; GamePage handles the win screen from here.
        StartCoroutine(_gamePage.ManageWin());

        yield return null;
    }

    /// <summary>
    /// Whistles, zooms the camera onto the hero and then either restores the checkpoint (when one
    /// was saved) or hands the loss to GamePage.
    /// </summary>
    private IEnumerator DoLose()
    {
        _soundManager.PlayWhistleSound();

        if (_checkPointNPCControllers != null)
        {
            var heroPosition = GameDataHelper.GetPositionFromTiledItem(HeroController.Item);

            yield return StartCoroutine(_gameView.DoWaitZoomCameraTo(heroPosition, 0.2f, 0.85f, 1f, true));

            yield return StartCoroutine(RestoreCheckPoint());
        }
        else
        {
            var heroPosition = GameDataHelper.GetPositionFromTiledItem(HeroController.Item);

            yield return StartCoroutine(_gameView.DoWaitZoomCameraTo(heroPosition, 0.2f, 0.85f, 1f, true));

            StartCoroutine(_gamePage.ManageLost());

            yield return null;
        }
    }

    public void OpenStorePageForRating()
    {
    }

    /// <summary>
    /// Runs the computer turn in numbered steps, starting at 1. Each step collects the NPCs and
    /// floating objects that can move at that step, plans their tiles, crashes, drownings and tile
    /// layouts, animates all moving controllers together, and then resolves what ended on shared
    /// tiles. The loop stops when nothing can move at the current step, or when an NPC reaches the
    /// hero, in which case DoLose runs and the player turn is not started.
    /// </summary>
    public IEnumerator DoStartComputerTurn()
    {
        foreach (var npcController in CurrentPoolNPCs)
        {
            npcController.StartTurn();
        }

        // Set only when an NPC ends on the hero; it both breaks the step loop and suppresses the
        // end-of-turn handoff.
        var moveWillAbruptlyEndTurn = false;
        var currentMove = 1;

        while (true)
        {
            // find currently moveable controllers
            var moveableControllers = new List<IMoveableAIController>();
            // CanMove takes the step number, so controllers that can't move at this step are left
            // out of planning; when the list is empty the turn ends.
            moveableControllers.AddRange(CurrentPoolNPCs.Where(e => e.CanMove(currentMove)).Select(f => (IMoveableAIController) f));
            moveableControllers.AddRange(CurrentPoolFloatingObjects.Where(e => e.CanMove(currentMove)).Select(f => (IMoveableAIController) f));

            if (moveableControllers.Count <= 0)
            {
                break;
            }

            moveableControllers.ForEach(e => e.WillCompleteMove = true);

            // setting coordinates and direction, game logic
            SetForseenBounceBack(SetForseenCoordsAndDirection(currentMove, moveableControllers));

            // Filled through the out parameter with floating objects on the forseen tiles of
            // threatening NPCs that drown.
            var forseenCollateralFloatingObjectsToDestroy = new List<PoolObjectController>();

            // Must run after the bounce-back pass, since it reads
            // ForseenBounceBackFromFrontalCrash.
            var forseenNPCsToDrown = ForseeNPCsToDrown(out forseenCollateralFloatingObjectsToDestroy);

            // Runs last, once forseen directions and bounce-backs are set, because the layouts
            // depend on them.
            SetForseenRearrange();
            // setting coordinates and direction, game logic

            var moveablesCurrentlyMoving = new List<IMoveableAIController>();

            // Every controller with a move AI is animated, including ones left out of this step's
            // planning.
            moveablesCurrentlyMoving.AddRange(CurrentPoolNPCs.Where(e => e.HasMoveableAIBehaviour).Select(e => (IMoveableAIController) e));
            moveablesCurrentlyMoving.AddRange(CurrentPoolFloatingObjects.Where(e => e.HasMoveableAIBehaviour).Select(e => (IMoveableAIController) e));

            var doWaitMoves = new List<YieldInstruction>();
            foreach (var moveable in moveablesCurrentlyMoving)
            {
                doWaitMoves.Add(StartCoroutine(moveable.MoveableAIBehaviour.DoWaitMove(_gameView)));
            }

            // All moves were started before any is awaited, so they play together and the step
            // continues after the slowest one.
            foreach (var yieldInstruction in doWaitMoves)
            {
                yield return yieldInstruction;
            }

            // aftermath
            if (ExistsNPCsOnTiles(HeroController.GetCurrentOccupiedTiles()))
            {
                // An NPC on the hero's tiles starts the loss; the rest of this step and the turn
                // handoff are skipped.
                moveWillAbruptlyEndTurn = true;
                StartCoroutine(DoLose());
            }

            if (moveWillAbruptlyEndTurn)
            {
                break;
            }

            // handle forseen collateral destroy
            foreach (var collateralNpcToDestroy in forseenNPCsToDrown)
            {
                // Each NPC chosen by ForseeNPCsToDrown starts its drown animation from its Item,
                // then leaves the pool model, the live list and the scene.
                StartCoroutine(_gameView.DoAnimationDrown(collateralNpcToDestroy.Item));
                Level.GetPool(CurrentPoolId).Characters.Remove(collateralNpcToDestroy.Item);
                CurrentPoolNPCs.Remove(collateralNpcToDestroy);
                DestroyImmediate(collateralNpcToDestroy.gameObject);
            }

            foreach (var floatingObject in forseenCollateralFloatingObjectsToDestroy)
            {
                StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.Dump));
            }

            // floating object / Hero and replace floating object encounters
            var moveableEndingOnCurrentTiles = CurrentPoolFloatingObjects
                .Select(e => e)
                .ToList();

            // Moving floating objects are handled in the next pass; this pass only deals with
            // static objects that an NPC now covers.
            var moveablePoolObjects = new List<PoolObjectController>();

            // Iterates a copy because DoWaitDepopPoolObject removes the object from
            // CurrentPoolFloatingObjects before its first yield, which would break enumeration of
            // the live list.
            foreach (var floatingObject in moveableEndingOnCurrentTiles)
            {
                if (floatingObject.HasMoveableAIBehaviour)
                {
                    moveablePoolObjects.Add(floatingObject);
                    continue;
                }

                var occupiedTiles = floatingObject.GetCurrentOccupiedTiles();

                var npcOnTiles = GetNPCsOnTiles(occupiedTiles);
                if (npcOnTiles.Count > 0)
                {
                    // A static object whose molus triggers OnEncounterHeroOnly is applied to the
                    // NPCs on it and destroyed after its depop; any other static object under an
                    // NPC is dumped.
                    if (floatingObject.HasMolusBehaviour && floatingObject.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.OnEncounterHeroOnly)
                    {
                        var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.EncounterNPC));

                        // Awaited so the molus effect on these NPCs finishes before the next
                        // object is checked.
                        yield return StartCoroutine(floatingObject.MolusBehaviour.DoWaitApplyMolusOnTargets(npcOnTiles, true, _gameView));

                        StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, floatingObject));
                    }
                    else
                    {
                        StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.Dump));
                    }
                }
            }

            // moveable floatingObject / Hero, npc floatingObject encounters
            var poolObjectsToDepop = new List<PoolObjectController>();

            // Checks in order hero, then NPCs, then other floating objects; each continue keeps an
            // object from being handled twice.
            foreach (var moveablePoolObject in moveablePoolObjects)
            {
                var floatingObject = moveablePoolObject;
                var occupiedTiles = floatingObject.GetCurrentOccupiedTiles();

                // first check for Hero
                if (GameDataHelper.ExistsAreaIntersection(occupiedTiles, HeroController.GetCurrentOccupiedTiles()))
                {
                    // The hero receives the object's molus with heroIsMoving false, since the
                    // object is what moved.
                    var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.EncounterHero));

                    yield return StartCoroutine(HeroController.DoWaitReceiveMolus(floatingObject.MolusBehaviour, false));

                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, floatingObject));
                    continue;
                }

                // then check for NPCs
                var npcOnTiles = GetNPCsOnTiles(occupiedTiles);
                if (npcOnTiles.Count > 0)
                {
                    var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(floatingObject, PoolObjectDepopTypeEnum.EncounterNPC));

                    yield return StartCoroutine(floatingObject.MolusBehaviour.DoWaitApplyMolusOnTargets(npcOnTiles, true, _gameView));

                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, floatingObject));
                    continue;
                }

                // finally, check for overencounters
                var floatingObjectsOnTiles = GetFloatingObjectsOnTiles(occupiedTiles);

                // Overencounter: the object shares its tiles with another floating object (the
                // count includes itself) or was planned to bounce back and be destroyed. Every
                // object on those tiles is collected once, so two moving objects crashing into
                // each other don't queue the same depop twice.
                if (floatingObjectsOnTiles.Count > 1 || floatingObject.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed)
                {
                    foreach (var encounterFloatingObject in floatingObjectsOnTiles)
                    {
                        if (!poolObjectsToDepop.Contains(encounterFloatingObject))
                        {
                            poolObjectsToDepop.Add(encounterFloatingObject);
                        }
                    }
                }
            }

            foreach (var moveablePoolObject in poolObjectsToDepop)
            {
                StartCoroutine(DoWaitDepopPoolObject(moveablePoolObject, PoolObjectDepopTypeEnum.Dump));
            }

            // over-crowds
            DrownOverCrowdedTiles();

            // move and turn ends
            foreach (var npcController in CurrentPoolNPCs)
            {
                // EndMove for every remaining NPC and floating object closes the step before the
                // self-removal check reads IsRequestingDepop.
                npcController.EndMove();
            }

            foreach (var floatingObject in CurrentPoolFloatingObjects)
            {
                floatingObject.EndMove();
            }

            // handle self-requested object removal (npc encounter)
            foreach (var selfRequestedRemovalPoolObject in CurrentPoolFloatingObjects.Where(e => e.IsRequestingDepop).ToList())
            {
                // The ToList above lets these depops remove items from the live list while this
                // loop runs.
                StartCoroutine(DoWaitDepopPoolObject(selfRequestedRemovalPoolObject, PoolObjectDepopTypeEnum.SelfRequest));
            }

            currentMove++;
        }

        // Normal end: NPC turns end and the player turn starts; after a loss this is skipped.
        if (!moveWillAbruptlyEndTurn)
        {
            // end turn
            foreach (var npcController in CurrentPoolNPCs)
            {
                npcController.EndTurn();
            }

            StartCoroutine(DoStartPlayerTurn());
        }
    }

    /// <summary>
    /// Puts a picked-up molus in the first empty slot and adds its button at the same index.
    /// Returns false and shows the full-bag warning at the hero when no slot is empty. For example
    /// slots [A, null, B] place it at index 1.
    /// </summary>
    private bool AddMolusToInventory(PoolObjectController molus)
    {
        var indexOfNullInInventory = -1;

        for (var i = 0; i < NbInventorySlotsInLevel; i++)
        {
            if (_activableMoluses[i] == null)
            {
                indexOfNullInInventory = i;
                break;
            }
        }

        if (indexOfNullInInventory < 0)
        {
            _gameView.DisplayBagIsFullWarning(HeroController.SpritesTransform.position);

            return false;
        }

        _activableMoluses[indexOfNullInInventory] = molus;
        _gamePage.AddMolusButton(indexOfNullInInventory, molus.MolusSprite, molus.MolusBehaviour.NumberOfActivation);

        // player tutorial level 2
        if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
        {
            // Shown on every pickup in the ball tutorial level of chapter 1.
            StartCoroutine(_gamePage.DoDisplayMolusTutorialOnBagPanel());
        }

        return true;
    }

    /// <summary>
    /// Records the selected slot before anything else, so reselecting or cancelling sees it, then
    /// starts the button highlight without waiting.
    /// </summary>
    private IEnumerator DoWaitStartAnimateMolusActivationAtIndex(int molusIndex)
    {
        _activatingMolusIndex = molusIndex;

        StartCoroutine(_gamePage.DoWaitHighlightMolusButtonAtIndex(_activatingMolusIndex));

        yield return null;
    }

    private IEnumerator DoWaitStopAnimateMolusActivation()
    {
        _gamePage.StopHighlightMolusButtons();

        // Reset to -1 after stopping the highlights; callers needing the old index read it before
        // starting this.
        _activatingMolusIndex = -1;

        yield return null;
    }

    #endregion Checks and actions

    #region Exposed inputs methods (GamePage)

    #region Do move inputs

    /// <summary>
    /// Read from Level, so it is valid only once DoWaitSetupGame has set Level.
    /// </summary>
    public int NbInventorySlotsInLevel
    {
        get { return Level.NbInventorySlots; }
    }

    /// <summary>
    /// These entry points are called by GamePage on input; each starts a coroutine and returns at
    /// once.
    /// </summary>
    public void AttemptMoveHero(DirectionEnum direction)
    {
        StartCoroutine(DoAttemptMoveHero(direction));
    }

    public void AttemptManualMolusActivation(int molusIndex)
    {
        // Throws for an index past the end of the inventory.
        if (molusIndex >= _activableMoluses.Length)
        {
            throw new Exception("AttemptMolusActivation(" + molusIndex + ") : list contains " + _activableMoluses.Length + " moluses");
        }

        // Selecting the slot already being activated toggles it off; any other slot starts
        // activation, which first aborts a running one.
        if (_activatingMolusIndex != molusIndex)
        {
            StartCoroutine(DoAttemptMolusManualActivation(molusIndex));
        }
        else
        {
            StartCoroutine(DoWaitCancelMolusManualActivation());
        }
    }

    public void AttemptManualMolusCancellation()
    {
        StartCoroutine(DoWaitCancelMolusManualActivation());
    }

    public void AttemptMoveTargetableTileSelection(DirectionEnum direction)
    {
        // GameView moves the selection cursor; a refused move plays the error sound.
        if (!_gameView.AttemptMoveTargetableTileSelection(direction))
        {
            _soundManager.PlayErrorSound(1);
        }
    }

    /// <summary>
    /// If coord is null, uses last current selectable selection coords reference from GameView 
    /// </summary>
    public void AttemptSelectTarget(TileCoordinates coord)
    {
        if (coord == null)
        {
            coord = _gameView.SelectableTileSelectionCoords;
        }

        // Accepted only inside the highlighted area. Setting the holder ends the wait loop in
        // DoWaitHeroActivateAndApplyMolusOnTargets.
        if (_gameView.TargetableTiles.Contains(coord))
        {
            _targetTileCoords.SetValue(coord);

            _gamePage.OnSelectTargetInputAccepted();
        }
        else
        {
            _gamePage.OnSelectTargetInputRefused();
        }
    }

    #endregion Do move inputs

    #endregion Exposed inputs methods (GamePage)

    #region MoveAI coords/direction/animation *** CAUTION : HIGH COMPUTE ***

    /// <summary>
    /// might remove some in the process
    /// </summary>
    private List<IMoveableAIController> SetForseenCoordsAndDirection(int currentMove, List<IMoveableAIController> moveableControllers)
    {
        // Builds a new list of controllers whose move behaviour reports a forseen tile for this
        // step, after writing that tile and direction into each; controllers whose behaviour
        // returns false are not updated and are left out. The list passed in is not changed.
        var toSetupMoveableControllers = new List<IMoveableAIController>();
        foreach (var moveableController in moveableControllers)
        {
            TileCoordinates forseenCoordinates;
            DirectionEnum forseenDirection;

            // Passes this manager so the behaviour can query tiles through its public methods.
            if (moveableController.MoveableAIBehaviour.GetForseenCoordinatesAndDirection(currentMove, this, out forseenCoordinates, out forseenDirection))
            {
                moveableController.UpdateForseenCoordinatesAndDirection(forseenCoordinates, forseenDirection);

                toSetupMoveableControllers.Add(moveableController);
            }
        }

        return toSetupMoveableControllers;
    }

    /// <summary>
    /// might remove some in the process
    /// </summary>
    private void SetForseenBounceBack(List<IMoveableAIController> forseeingControllers)
    {
        // moveablePoolObject on MoveablePoolObjectController
        Func<IMoveableAIController, IMoveableAIController, bool> areInFrontalCrashPredicate = delegate(IMoveableAIController moveable1, IMoveableAIController moveable2)
        {
            // A frontal crash is a swap: each one's current tiles meet the other's forseen tiles.
            // For example A at (2,3) planned to (3,3) and B at (3,3) planned to (2,3) crash, while
            // B planned to (4,3) does not.
            return GameDataHelper.ExistsAreaIntersection(moveable1.GetCurrentOccupiedTiles(), moveable2.GetForseenOccupiedTiles())
                   && GameDataHelper.ExistsAreaIntersection(moveable2.GetCurrentOccupiedTiles(), moveable1.GetForseenOccupiedTiles());
        };

        // First pass: pairs of moving pool objects, and pairs of threatening NPCs, that swap tiles
        // are both marked to bounce back and be destroyed. Each pair is checked once, with j after
        // i; an object and an NPC are never paired here.
        for (var i = 0; i < forseeingControllers.Count; i++)
        {
            if (forseeingControllers[i] is IMoveablePoolObjectController)
            {
                for (var j = i + 1; j < forseeingControllers.Count; j++)
                {
                    if (forseeingControllers[j] is IMoveablePoolObjectController)
                    {
                        if (areInFrontalCrashPredicate.Invoke(forseeingControllers[i], forseeingControllers[j]))
                        {
                            forseeingControllers[i].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                            forseeingControllers[j].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                        }
                    }
                }
            }
            else if (forseeingControllers[i] is IMoveableNPCController && ((IMoveableNPCController) forseeingControllers[i]).IsThreateningCharacter)
            {
                for (var j = i + 1; j < forseeingControllers.Count; j++)
                {
                    if (forseeingControllers[j] is IMoveableNPCController && ((IMoveableNPCController) forseeingControllers[j]).IsThreateningCharacter)
                    {
                        if (areInFrontalCrashPredicate.Invoke(forseeingControllers[i], forseeingControllers[j]))
                        {
                            forseeingControllers[i].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                            forseeingControllers[j].ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndGetDestroyed;
                        }
                    }
                }
            }
        }

        // Destroyed bouncers leave the list, so the later passes ignore them.
        forseeingControllers.RemoveAll(e => e.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed);

        // Second pass: an NPC that swaps tiles with a moving pool object bounces back and waits.
        foreach (var poolObjectController in forseeingControllers)
        {
            if (poolObjectController is IMoveablePoolObjectController)
            {
                foreach (var otherNpcController in forseeingControllers)
                {
                    if (otherNpcController is IMoveableNPCController)
                    {
                        if (areInFrontalCrashPredicate.Invoke(poolObjectController, otherNpcController))
                        {
                            otherNpcController.ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndWait;
                        }
                    }
                }
            }
        }

        forseeingControllers.RemoveAll(e => e.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndWait);

        // Third pass: a non-threatening NPC that swaps tiles with a threatening NPC bounces back
        // and waits, while the threatening one keeps its move; no removal follows this pass.
        foreach (var npcController in forseeingControllers)
        {
            if (npcController is IMoveableNPCController && ((IMoveableNPCController) npcController).IsThreateningCharacter)
            {
                foreach (var otherNpcController in forseeingControllers)
                {
                    if (otherNpcController is IMoveableNPCController && !((IMoveableNPCController) otherNpcController).IsThreateningCharacter)
                    {
                        if (areInFrontalCrashPredicate.Invoke(npcController, otherNpcController))
                        {
                            otherNpcController.ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.BounceBackAndWait;
                        }
                    }
                }
            }
        }
    }

    // Very case specific to set forseen animation and direction of NPC when 3 are on a tile, to avoid overlap confusion of "Texture Cut" Animation
    private void SetForseenRearrangeForTileMates(List<NPCController> npcsToRearrange)
    {
        // returns the forseen direction of a moving controller, and default direction when it's not moving, in order of classes : NPC then object
        
        DirectionEnum leadingDirection;

        // Direction an NPC will face: its forseen direction when it has a move AI, a forseen tile
        // and no bounce-back, otherwise its Item's current direction.
        Func<NPCController, DirectionEnum> GetForseenOrDefaultDirection = delegate(NPCController moveable)
        {
            return moveable.HasMoveableAIBehaviour && moveable.ForseenCoordinates != null && moveable.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None
                ? moveable.ForseenDirection
                : moveable.Item.Direction;
        };

        // adding torso size offset on rearranged sprite scale (little)
        Action<NPCController, int> AddOffsetDown = delegate(NPCController pcc, int npcOnTileCount)
        {
            // Adds the settings' scale offset for 2, 3 or 4 NPCs on the tile; any other count adds
            // nothing. This and the position offsets below accumulate with += rather than being
            // set.
            switch (npcOnTileCount)
            {
                case 4:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor4;
                    break;
                case 3:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor3;
                    break;
                case 2:
                    pcc.OffsetScaleRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetScaleFor2;
                    break;
            }
        };

        // Shifts the NPC forward along the way it faces, for example facing Left subtracts
        // RearrangeOffsetForward from X.
        Action<NPCController> AddOffsetForward = delegate(NPCController pcc)
        {
            switch (GetForseenOrDefaultDirection.Invoke(pcc))
            {
                case DirectionEnum.Up:
                    pcc.OffsetYRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;
                case DirectionEnum.Down:
                    pcc.OffsetYRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;
                case DirectionEnum.Right:
                    pcc.OffsetXRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;
                case DirectionEnum.Left:
                    pcc.OffsetXRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetForward;
                    break;
            }
        };

        // Opposite shift of AddOffsetForward, by RearrangeOffsetBackward.
        Action<NPCController> AddOffsetBackward = delegate(NPCController pcc)
        {
            switch (GetForseenOrDefaultDirection.Invoke(pcc))
            {
                case DirectionEnum.Up:
                    pcc.OffsetYRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;
                case DirectionEnum.Down:
                    pcc.OffsetYRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;
                case DirectionEnum.Right:
                    pcc.OffsetXRearrange -= ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;
                case DirectionEnum.Left:
                    pcc.OffsetXRearrange += ScriptableObjectsManager.Settings.RearrangeOffsetBackward;
                    break;
            }
        };

        // Shifts sideways relative to the NPC's own facing, with byRight meaning its right-hand
        // side: facing Up that is +X, facing Down -X, facing Right -Y and facing Left +Y; false
        // uses the negated offset.
        Action<NPCController, bool> AddOffsetOnSplitSide = delegate(NPCController pcc, bool byRight)
        {
            var offset = byRight
                ? ScriptableObjectsManager.Settings.RearrangeOffsetSplitTile
                : -ScriptableObjectsManager.Settings.RearrangeOffsetSplitTile;

            switch (GetForseenOrDefaultDirection.Invoke(pcc))
            {
                case DirectionEnum.Up:
                    pcc.OffsetXRearrange += offset;
                    break;
                case DirectionEnum.Down:
                    pcc.OffsetXRearrange -= offset;
                    break;
                case DirectionEnum.Right:
                    pcc.OffsetYRearrange -= offset;
                    break;
                case DirectionEnum.Left:
                    pcc.OffsetYRearrange += offset;
                    break;
            }
        };

        Action<NPCController, int> SetSortingOrder = delegate(NPCController pcc, int sortingOrder)
        {
            pcc.SortingOrderRearrange = sortingOrder;
        };

        // call
        foreach (var npcOnTile in npcsToRearrange)
        {
            // The scale offset applies to every NPC on the tile, keyed by the stack size, before
            // any split.
            AddOffsetDown.Invoke(npcOnTile, npcsToRearrange.Count);
        }

        var npcWithForseenDirections = npcsToRearrange.Select(e => new
        {
            Controller = e,
            PredicatedDirection = GetForseenOrDefaultDirection.Invoke(e)
        });

        // finding prevailing direction within offseting sprites
        var directionGroup = npcWithForseenDirections
            .GroupBy(e => e.PredicatedDirection)
            .Select(grp => new
            {
                Direction = grp.Key,
                Count = grp.Count()
            })
            .OrderByDescending(a => a.Count).First();

        // Three NPCs with three different directions have no majority, so the leader comes from
        // the minority orientation. For example Up, Down and Left give two vertical and one
        // horizontal, so Left leads; Up, Left and Right make Up lead. Otherwise the largest
        // direction group leads, and on a tie the group seen first in the list wins.
        if (npcsToRearrange.Count == 3 && directionGroup.Count == 1)
        {
            // trying to find element with a predominent orientation (horizontal or vertical)
            var npcDirectionOrientationMatches = npcWithForseenDirections.Select(f => new
            {
                Controller = f.Controller,
                PredicateDirection = f.PredicatedDirection,
                IsHorizontal = GameDataHelper.IsHorizontal(f.PredicatedDirection)
            });

            // OrderBy ascending then First picks the orientation with fewer NPCs.
            var leadingIsHorizontal = npcDirectionOrientationMatches
                .GroupBy(e => e.IsHorizontal)
                .Select(grp => new
                {
                    Orientation = grp.Key,
                    Count = grp.Count()
                })
                .OrderBy(a => a.Count).First().Orientation;

            // The leader is the first NPC in list order with that orientation.
            leadingDirection = npcDirectionOrientationMatches.First(e => e.IsHorizontal == leadingIsHorizontal).PredicateDirection;
        }
        else
        {
            leadingDirection = directionGroup.Direction;
        }

        // splitting
        var leadingControllers = npcWithForseenDirections
            .Where(e => e.PredicatedDirection == leadingDirection)
            .Select(a => a.Controller)
            .ToList();

        // Every NPC not facing the leading direction; leading and outer counts together always
        // equal the stack size.
        var outterControllers = npcWithForseenDirections
            .Where(e => e.PredicatedDirection != leadingDirection)
            .Select(a => a.Controller)
            .ToList();

        // Assigned inside each case that uses it; when the leaders face Up or Right the lower of
        // the two indexes takes the right-hand side, otherwise the higher one.
        Predicate<DirectionEnum> isUpOrRight;

        // Cases go by how many NPCs share the leading direction; together with the stack size this
        // picks the layout.
        switch (leadingControllers.Count)
        {
            // Four facing the same way form a diamond: the first forward, two side by side, the
            // last backward, with sorting orders 0, 1, 1, 2.
            case 4:
                AddOffsetForward.Invoke(leadingControllers[0]);

                isUpOrRight = e => e == DirectionEnum.Up || e == DirectionEnum.Right;
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 1 : 2], true);
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 2 : 1], false);

                AddOffsetBackward.Invoke(leadingControllers[3]);

                SetSortingOrder.Invoke(leadingControllers[0], 0);
                SetSortingOrder.Invoke(leadingControllers[1], 1);
                SetSortingOrder.Invoke(leadingControllers[2], 1);
                SetSortingOrder.Invoke(leadingControllers[3], 2);

                break;

            // Three aligned. Alone on the tile, two go forward side by side and the third goes
            // back, with orders 0, 0, 1; with a fourth NPC the three form a front-and-sides
            // triangle and the fourth is placed by how it faces the leaders.
            case 3:

                // handling Tile3 case of 2 overlaping controllers on rearrange preparations
                if (npcsToRearrange.Count == 3)
                {
                    AddOffsetForward.Invoke(leadingControllers[0]);

                    isUpOrRight = e => e == DirectionEnum.Up || e == DirectionEnum.Right;
                    AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 0 : 1], true);

                    AddOffsetForward.Invoke(leadingControllers[1]);

                    AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 1 : 0], false);

                    AddOffsetBackward.Invoke(leadingControllers[2]);

                    SetSortingOrder.Invoke(leadingControllers[0], 0);
                    SetSortingOrder.Invoke(leadingControllers[1], 0);
                    SetSortingOrder.Invoke(leadingControllers[2], 1);

                    break;
                }


                AddOffsetForward.Invoke(leadingControllers[0]);

                isUpOrRight = e => e == DirectionEnum.Up || e == DirectionEnum.Right;
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 1 : 2], true);
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 2 : 1], false);

                // The fourth NPC is compared with the leading direction: facing the reverse way it
                // only moves forward along its own facing, otherwise it shifts to the side given
                // by whether it is turned counter-clockwise.
                var comparedDirection = GameDataHelper.CompareDirection(GetForseenOrDefaultDirection.Invoke(outterControllers[0]),
                    leadingDirection);
                if (comparedDirection == DirectionComparisonEnum.Reverse)
                {
                    AddOffsetForward.Invoke(outterControllers[0]);
                    SetSortingOrder.Invoke(outterControllers[0], 1);
                }
                else
                {
                    AddOffsetOnSplitSide.Invoke(outterControllers[0], comparedDirection == DirectionComparisonEnum.CounterClockWise);
                    SetSortingOrder.Invoke(outterControllers[0], 2);
                }

                SetSortingOrder.Invoke(leadingControllers[0], 0);
                SetSortingOrder.Invoke(leadingControllers[1], 1);
                SetSortingOrder.Invoke(leadingControllers[2], 1);

                break;

            // Two aligned always split left and right first. With three NPCs both also move
            // forward and the third is placed like the fourth in case 3; with exactly two NPCs
            // nothing else is done.
            case 2:
                isUpOrRight = e => e == DirectionEnum.Up || e == DirectionEnum.Right;
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 0 : 1], true);
                AddOffsetOnSplitSide.Invoke(leadingControllers[isUpOrRight.Invoke(leadingDirection) ? 1 : 0], false);

                // handling Tile3 case of 2 overlaping controllers on rearrange preparations
                if (npcsToRearrange.Count == 3)
                {
                    AddOffsetForward.Invoke(leadingControllers[0]);
                    AddOffsetForward.Invoke(leadingControllers[1]);

                    var comparedOutterController = GameDataHelper.CompareDirection(GetForseenOrDefaultDirection.Invoke(outterControllers[0]),
                        leadingDirection);

                    // An outer NPC facing opposite the leaders only moves forward, and this branch
                    // sets no sorting orders.
                    if (comparedOutterController == DirectionComparisonEnum.Reverse)
                    {
                        AddOffsetForward.Invoke(outterControllers[0]);
                        break;
                    }

                    AddOffsetOnSplitSide.Invoke(outterControllers[0], comparedOutterController == DirectionComparisonEnum.CounterClockWise);

                    SetSortingOrder.Invoke(leadingControllers[0], 0);
                    SetSortingOrder.Invoke(leadingControllers[1], 0);
                    SetSortingOrder.Invoke(outterControllers[0], 1);

                    break;
                }

                // Two pairs. Outers facing the same way split like the leaders, and all four move
                // forward when that pair faces opposite the leaders; outers facing different ways
                // all move forward and then spread sideways.
                if (npcsToRearrange.Count == 4)
                {
                    // Case when the two outters are not at same orientation
                    var outtersDirection1 = GetForseenOrDefaultDirection.Invoke(outterControllers[0]);
                    var outtersDirection2 = GetForseenOrDefaultDirection.Invoke(outterControllers[1]);

                    var outtersComparison = GameDataHelper.CompareDirection(outtersDirection1, outtersDirection2);
                    var leaderComparisonController1 = GameDataHelper.CompareDirection(outtersDirection1, leadingDirection);
                    var inverseLeaderDirectionController1 = leaderComparisonController1 == DirectionComparisonEnum.Reverse;

                    if (outtersComparison == DirectionComparisonEnum.Same)
                    {
                        // Reuses the isUpOrRight predicate set earlier in this case, so the outer
                        // pair splits the same way as the leaders.
                        AddOffsetOnSplitSide.Invoke(outterControllers[isUpOrRight.Invoke(leadingDirection) ? 0 : 1], true);
                        AddOffsetOnSplitSide.Invoke(outterControllers[isUpOrRight.Invoke(leadingDirection) ? 1 : 0], false);

                        // if both are in totally inverted orientation
                        if (inverseLeaderDirectionController1)
                        {
                            AddOffsetForward.Invoke(leadingControllers[0]);
                            AddOffsetForward.Invoke(leadingControllers[1]);
                            AddOffsetForward.Invoke(outterControllers[0]);
                            AddOffsetForward.Invoke(outterControllers[1]);
                        }
                    }
                    else
                    {
                        AddOffsetForward.Invoke(leadingControllers[0]);
                        AddOffsetForward.Invoke(leadingControllers[1]);
                        AddOffsetForward.Invoke(outterControllers[0]);
                        AddOffsetForward.Invoke(outterControllers[1]);

                        // if the two outters are facing each other
                        if (outtersComparison == DirectionComparisonEnum.Reverse)
                        {
                            AddOffsetOnSplitSide.Invoke(outterControllers[0], leaderComparisonController1 == DirectionComparisonEnum.CounterClockWise);
                            AddOffsetOnSplitSide.Invoke(outterControllers[1], leaderComparisonController1 != DirectionComparisonEnum.CounterClockWise);

                            SetSortingOrder.Invoke(leadingControllers[0], 0);
                            SetSortingOrder.Invoke(leadingControllers[1], 0);
                            SetSortingOrder.Invoke(outterControllers[0], 1);
                            SetSortingOrder.Invoke(outterControllers[1], 1);
                        }
                        else
                        {
                            // Uses whichever outer isn't reversed against the leaders for the side
                            // comparison, so both outers shift to the same side; outer 0 gets
                            // order 2 when it is the reversed one, otherwise order 1.
                            var comparedOutterController1 = GameDataHelper.CompareDirection(inverseLeaderDirectionController1
                                    ? outtersDirection2
                                    : outtersDirection1,
                                leadingDirection);

                            AddOffsetOnSplitSide.Invoke(outterControllers[0], comparedOutterController1 == DirectionComparisonEnum.CounterClockWise);
                            AddOffsetOnSplitSide.Invoke(outterControllers[1], comparedOutterController1 == DirectionComparisonEnum.CounterClockWise);

                            SetSortingOrder.Invoke(leadingControllers[0], 0);
                            SetSortingOrder.Invoke(leadingControllers[1], 0);
                            SetSortingOrder.Invoke(outterControllers[inverseLeaderDirectionController1 ? 1 : 0], 1);
                            SetSortingOrder.Invoke(outterControllers[inverseLeaderDirectionController1 ? 0 : 1], 2);
                        }
                    }
                }

                break;

            // A single NPC faces the leading direction, so every other NPC faces elsewhere.
            case 1:
                if (npcsToRearrange.Count == 2)
                {
                    var comparedOutterController = GameDataHelper.CompareDirection(GetForseenOrDefaultDirection.Invoke(outterControllers[0]),
                        leadingDirection);

                    // Two NPCs facing each other both shift to their own right and pass side by
                    // side; otherwise the leader moves forward and the other steps aside.
                    if (comparedOutterController == DirectionComparisonEnum.Reverse)
                    {
                        AddOffsetOnSplitSide.Invoke(leadingControllers[0], true);
                        AddOffsetOnSplitSide.Invoke(outterControllers[0], true);
                        break;
                    }

                    AddOffsetForward.Invoke(leadingControllers[0]);

                    AddOffsetOnSplitSide.Invoke(outterControllers[0], comparedOutterController == DirectionComparisonEnum.CounterClockWise);

                    SetSortingOrder.Invoke(leadingControllers[0], 0);
                    SetSortingOrder.Invoke(outterControllers[0], 1);

                    break;
                }

                // Three different directions: all move forward, and the two outers shift to
                // opposite sides of their own facing, chosen by how outer 0 compares with the
                // leader.
                if (npcsToRearrange.Count == 3)
                {
                    AddOffsetForward.Invoke(leadingControllers[0]);
                    AddOffsetForward.Invoke(outterControllers[0]);
                    AddOffsetForward.Invoke(outterControllers[1]);

                    var comparedOutterController = GameDataHelper.CompareDirection(GetForseenOrDefaultDirection.Invoke(outterControllers[0]),
                        leadingDirection);

                    AddOffsetOnSplitSide.Invoke(outterControllers[0], comparedOutterController == DirectionComparisonEnum.CounterClockWise);
                    AddOffsetOnSplitSide.Invoke(outterControllers[1], comparedOutterController != DirectionComparisonEnum.CounterClockWise);

                    SetSortingOrder.Invoke(leadingControllers[0], 0);
                    SetSortingOrder.Invoke(outterControllers[0], 1);
                    SetSortingOrder.Invoke(outterControllers[1], 1);

                    break;
                }

                // Four different directions: each moves forward and to its own right, and no
                // sorting order is set.
                if (npcsToRearrange.Count == 4)
                {
                    AddOffsetForward.Invoke(leadingControllers[0]);
                    AddOffsetOnSplitSide.Invoke(leadingControllers[0], true);

                    AddOffsetForward.Invoke(outterControllers[0]);
                    AddOffsetOnSplitSide.Invoke(outterControllers[0], true);

                    AddOffsetForward.Invoke(outterControllers[1]);
                    AddOffsetOnSplitSide.Invoke(outterControllers[1], true);

                    AddOffsetForward.Invoke(outterControllers[2]);
                    AddOffsetOnSplitSide.Invoke(outterControllers[2], true);
                }
                break;
        }
    }

    /// <summary>
    /// Finds tiles where moving non-threatening NPCs will end up together and lays them out. Each
    /// stack is keyed by the first forseen tile of the NPC that reaches it, so it is handled once;
    /// stacks of 2 to 4 NPCs with no threatening NPC among them are rearranged, others are left as
    /// they are.
    /// </summary>
    private void SetForseenRearrange()
    {
        var tilesToCheckForRearangement = new List<TileCoordinates>();
        foreach (var npcController in CurrentPoolNPCs)
        {
            if (npcController.HasMoveableAIBehaviour && !npcController.IsThreateningCharacter)
            {
                var occupiedTiles = npcController.GetForseenOccupiedTiles();

                if (!tilesToCheckForRearangement.Contains(occupiedTiles[0]))
                {
                    var npcStackInMotion = GetForseenNPCsOnTiles(occupiedTiles);

                    if (npcStackInMotion.Count(e => e.IsThreateningCharacter) == 0 && npcStackInMotion.Count > 1 && npcStackInMotion.Count < 5)
                    {
                        SetForseenRearrangeForTileMates(npcStackInMotion);
                    }
                    tilesToCheckForRearangement.Add(occupiedTiles[0]);
                }
            }
        }
    }

    /// <summary>
    /// Picks the NPCs that drown this step from the forseen tiles of threatening NPCs, and returns
    /// through the out list the floating objects destroyed with them. A threatening NPC planned to
    /// bounce back and be destroyed, or sharing its forseen tiles with another threatening NPC,
    /// drowns with every NPC and floating object there; otherwise it survives and only the other
    /// NPCs on its tiles drown. Both lists are kept free of duplicates.
    /// </summary>
    private List<NPCController> ForseeNPCsToDrown(out List<PoolObjectController> collateralFloatingObjectsToDestroy)
    {
        var forseenFrontCrashedNPCsToDrownAlso = new List<NPCController>();
        collateralFloatingObjectsToDestroy = new List<PoolObjectController>();

        foreach (var npcController in CurrentPoolNPCs)
        {
            // NPC need to be threatening to drown
            if (npcController.IsThreateningCharacter)
            {
                // True keeps the threatening NPC itself off the list; the two branches below set
                // it false.
                var isBlocked = true;
                var forseenOccupiedTiles = npcController.GetForseenOccupiedTiles();

                // Includes the NPC itself, which is why the surviving branch skips it by
                // reference.
                var forseenNPCsOnTiles = GetForseenNPCsOnTiles(forseenOccupiedTiles);

                // if bounces back, lives
                if (npcController.HasMoveableAIBehaviour && npcController.ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.BounceBackAndGetDestroyed)
                {
                    isBlocked = false;
                }
                // else if crash into a more aggressive NPC (same tile), lives
                else if (forseenNPCsOnTiles.Count(e => e.IsThreateningCharacter) > 1)
                {
                    // For example two threatening NPCs ending on the same tile both drown,
                    // together with anything else on it.
                    isBlocked = false;
                }
                // else if crash into a character, but doesn't die
                else
                {
                    foreach (var forseenNPC in forseenNPCsOnTiles)
                    {
                        if (forseenNPC != npcController && !forseenFrontCrashedNPCsToDrownAlso.Contains(forseenNPC))
                        {
                            forseenFrontCrashedNPCsToDrownAlso.Add(forseenNPC);
                        }
                    }
                }

                if (!isBlocked)
                {
                    // killing npcs on forseen tiles
                    foreach (var forseenNPC in forseenNPCsOnTiles)
                    {
                        if (!forseenFrontCrashedNPCsToDrownAlso.Contains(forseenNPC))
                        {
                            forseenFrontCrashedNPCsToDrownAlso.Add(forseenNPC);
                        }
                    }

                    // destroying forseen poolObjectsOnTiles (and reset their animation)
                    foreach (var forseenPoolObject in GetForseenFloatingObjectsOnTiles(forseenOccupiedTiles))
                    {
                        if (!collateralFloatingObjectsToDestroy.Contains(forseenPoolObject))
                        {
                            collateralFloatingObjectsToDestroy.Add(forseenPoolObject);
                        }
                    }
                }
            }
        }

        return forseenFrontCrashedNPCsToDrownAlso;
    }

    /// <summary>
    /// Drowns stacks of more than four NPCs on one tile once moves are applied. Candidate tiles are
    /// the first occupied tile of each moving non-threatening NPC, collected without duplicates;
    /// the count then covers every current-pool NPC on that tile, threatening or static included.
    /// </summary>
    private void DrownOverCrowdedTiles()
    {
        // tiles with at least one character on it (2x2 tiles then is 4)
        var charactersTiles = new List<TileCoordinates>();
        foreach (var npcController in CurrentPoolNPCs)
        {
            // detecting overcrowds of npc who can move
            if (npcController.HasMoveableAIBehaviour && !npcController.IsThreateningCharacter)
            {
                var occupiedTiles = npcController.GetCurrentOccupiedTiles();

                if (!charactersTiles.Contains(occupiedTiles[0]))
                {
                    charactersTiles.Add(occupiedTiles[0]);
                }
            }
        }

        foreach (var tileCoord in charactersTiles)
        {
            var auxTileCoord = new List<TileCoordinates>();
            auxTileCoord.Add(tileCoord);

            var npcStack = GetNPCsOnTiles(auxTileCoord);

            // kill overcrowd
            if (npcStack.Count > 4)
            {
                // Five or more on one tile all drown; removing from the live list inside this loop
                // works because GetNPCsOnTiles returns a separate list.
                foreach (var npcController in npcStack)
                {
                    StartCoroutine(_gameView.DoAnimationDrown(npcController.Item));
                    Level.GetPool(CurrentPoolId).Characters.Remove(npcController.Item);
                    CurrentPoolNPCs.Remove(npcController);
                    DebugHelper.Log(npcController.name + " has been removed (over-crowded)", false);
                    DestroyImmediate(npcController.gameObject);
                }
            }
        }
    }

    #endregion MoveAI coords/direction/animation

    #region Different-purposed method encapsulation

    #region Player moves and ends turn subsequent actions (called on input through Exposed Inputs methods)

    /// <summary>
    /// Mostly coroutine version of Update Check
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    private IEnumerator DoAttemptMoveHero(DirectionEnum direction)
    {
        // Portal highlights from the previous move end when a new move starts.
        foreach (var portalController in PortalControllers)
        {
            portalController.StopHighlight();
        }

        if (_isHeroOnPortal)
        {
            StartCoroutine(_gameView.DoWaitMoveCameraBackToSavedSettings(2f));
            _isHeroOnPortal = false;
        }

        var moveWillAbruptlyEndTurn = false; // ends the player turn if Hero encounters something
        var currentMove = 1;

        // The hero advances one step per iteration for as many steps as CanMove allows; a step
        // refused after the first only plays an error sound and the loop goes on to the next step
        // number.
        while (!moveWillAbruptlyEndTurn && HeroController.CanMove(currentMove))
        {
            // check if HeroController on PortalController when moving, otherwise, do my moves
            var occupiedTiles = HeroController.GetCurrentOccupiedTiles();

            // Portals under the hero before this step; one whose escaping direction equals the
            // input is taken instead of moving, which ends the turn.
            var portalsOnCurrentTiles = GetPortalsOnTiles(occupiedTiles);

            foreach (var portalController in portalsOnCurrentTiles)
            {
                if (portalController.GetEscapingDirection() == direction)
                {
                    moveWillAbruptlyEndTurn = true;
                    StartCoroutine(DoTakePortal(portalController));
                    break;
                }
            }

            if (!moveWillAbruptlyEndTurn)
            {
                // check if forseen fall
                var forbiddenLineTiles = new List<TileCoordinates>();
                // Tiles of the lines crossing the hero's current tiles, minus the hero's own
                // tiles, become forbidden for this step, so the hero can't move across such a
                // line.
                foreach (var crossedLineItem in GetCurrentPoolLinesOnTilesFromModel(occupiedTiles))
                {
                    forbiddenLineTiles.AddRange(crossedLineItem.GetOccupiedTiles());
                }

                forbiddenLineTiles.RemoveAll(t => occupiedTiles.Contains(t));

                // on first screen for front crashes
                var isForseenFrontCrash = false;
                var isForseenMoveOnScreen = true;

                // False asks for the normal step; the loop below asks again with true after a
                // blocked front crash.
                var resultTilePlusSize = HeroController.MoveBehaviour.GetForseenCoordinatesWhenMovingInDirection(currentMove, direction, out isForseenFrontCrash, false);

                var forseenTilesAfterTwoSpeedMove = HeroController.GetOccupiedTilesAtCoordAndDirection(resultTilePlusSize, direction);

                // Validation loop: the planned tiles must stay on the current pool's water, avoid
                // the forbidden line tiles and not hold one line on several tiles. A failing plan
                // flagged as a front crash is recomputed with true and checked again; the loop
                // ends when a plan passes, or fails with no front crash left.
                while (true)
                {
                    if (IsOutOfCurrentPoolFromModel(forseenTilesAfterTwoSpeedMove))
                    {
                        isForseenMoveOnScreen = false;
                    }

                    if (isForseenMoveOnScreen)
                    {
                        // GetCurrentPoolLinesOnTilesFromModel returns a line once per tile it
                        // covers, so a group larger than one means a single line spans several of
                        // the planned tiles.
                        if (forseenTilesAfterTwoSpeedMove.Any(t => forbiddenLineTiles.Contains(t))
                            || GetCurrentPoolLinesOnTilesFromModel(forseenTilesAfterTwoSpeedMove).GroupBy(a => a)
                                .Any(b => b.Count() > 1))
                        {
                            // front collision, reset to 1
                            isForseenMoveOnScreen = false;
                        }
                    }

                    if (!isForseenMoveOnScreen && isForseenFrontCrash)
                    {
                        isForseenMoveOnScreen = true; // recalculate with a step of 1 before handling bounce

                        resultTilePlusSize = HeroController.MoveBehaviour
                            .GetForseenCoordinatesWhenMovingInDirection(currentMove, direction, out isForseenFrontCrash, true);

                        forseenTilesAfterTwoSpeedMove = HeroController.GetOccupiedTilesAtCoordAndDirection(resultTilePlusSize, direction);
                        continue;
                    }

                    break; // can move
                }

                if (!isForseenMoveOnScreen)
                {
                    // A refused first step rejects the whole input: nothing is counted and the
                    // turn isn't ended.
                    if (currentMove == 1)
                    {
                        moveWillAbruptlyEndTurn = true;
                        _gamePage.OnMoveHeroInputRefused();
                    }
                    else
                    {
                        SoundManager.PlayErrorSound(1.5f);
                    }
                }
                else
                {
                    // The first accepted step counts one input and can complete move-count goals;
                    // later steps of the same input don't count.
                    if (currentMove == 1)
                    {
                        _gamePage.OnMoveHeroInputAccepted();
                        _nbMoveInputs++;
                        _gamePage.UpdateNbMovesPanel(_nbMoveInputs);

                        CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate, null);
                    }

                    // effectively move
                    HeroController.UpdateForseenCoordinatesAndDirection(resultTilePlusSize, direction);

                    // Awaited so the encounter checks below see the hero on its new tiles.
                    yield return StartCoroutine(HeroController.MoveBehaviour.DoWaitMove(_gameView));

                    // check if NPC on tiles
                    if (ExistsNPCsOnTiles(HeroController.GetCurrentOccupiedTiles()))
                    {
                        moveWillAbruptlyEndTurn = true;
                        StartCoroutine(DoLose());
                    }
                    else
                    {
                        // check for PoolObject on tile
                        var poolObjectsAfterMove = GetFloatingObjectsOnTiles(HeroController.GetCurrentOccupiedTiles());

                        // Static objects are handled in this loop, moving ones after it.
                        var moveablePoolObjects = new List<PoolObjectController>();
                        foreach (var poolObject in poolObjectsAfterMove)
                        {
                            if (poolObject.HasMoveableAIBehaviour)
                            {
                                moveablePoolObjects.Add(poolObject);
                            }
                            else
                            {
                                // react to poolObject
                                var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(poolObject, PoolObjectDepopTypeEnum.EncounterHero));

                                if (poolObject.HasMolusBehaviour)
                                {
                                    // A manually triggered molus goes to the bag. Its depop still
                                    // runs but it isn't destroyed, since the inventory keeps the
                                    // instance; a full bag destroys it after its depop.
                                    if (poolObject.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation)
                                    {
                                        if (!AddMolusToInventory(poolObject))
                                        {
                                            StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                                        }
                                    }
                                    else
                                    {
                                        // An automatically triggered molus plays fully before its
                                        // object is destroyed.
                                        yield return StartCoroutine(DoWaitHeroActivateMolus(poolObject, true));

                                        StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                                    }
                                }
                                else
                                {
                                    StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                                }
                            }
                        }

                        foreach (var moveablePoolObject in moveablePoolObjects)
                        {
                            var poolObject = moveablePoolObject;

                            var depopCoroutine = StartCoroutine(DoWaitDepopPoolObject(poolObject, PoolObjectDepopTypeEnum.EncounterHero));

                            // Moving objects hand their molus to the hero with heroIsMoving true.
                            yield return StartCoroutine(HeroController.DoWaitReceiveMolus(poolObject.MolusBehaviour, true));

                            StartCoroutine(DoWaitDestroyPoolObjectAfterDepop(depopCoroutine, poolObject));
                        }

                        // Ends the hero's step after every pickup is handled.
                        HeroController.EndMove();

                        // stand on portal?
                        PortalController lastForcedPortal = null;
                        // Every portal under the hero is highlighted; the first one returned, the
                        // lowest DestinationId on the first tile, drives the camera and sound.
                        foreach (var portalController in GetPortalsOnTiles(HeroController.GetCurrentOccupiedTiles()))
                        {
                            portalController.StartHighlight();
                            if (lastForcedPortal == null)
                            {
                                lastForcedPortal = portalController;
                            }
                        }

                        if (lastForcedPortal != null)
                        {
                            var portalPos = GameDataHelper.GetPositionFromTileCoordinates(lastForcedPortal.GetWaterTile());

                            StartCoroutine(_gameView.DoWaitZoomCameraTo(portalPos, 0.3f, 0.95f, 2f, false));

                            _isHeroOnPortal = true;
                            // A positive DestinationId links to another portal and zero or less is
                            // the exit, matching DoTakePortal.
                            if (lastForcedPortal.Item.DestinationId > 0)
                            {
                                _soundManager.PlayOnPortalSound();
                            }
                            else
                            {
                                _soundManager.PlayOnLadderSound();
                            }
                        }
                    }
                }
            }

            currentMove++;
        }

        // The hero's turn ends and the computer turn starts only when no refusal, portal or loss
        // ended the input.
        if (!moveWillAbruptlyEndTurn)
        {
            HeroController.EndTurn();
            StartCoroutine(DoStartComputerTurn());
        }
    }

    /// <summary>
    /// Runs a manual molus from the inventory: aborts a running activation, highlights the chosen
    /// slot and, when the molus can be activated, has the hero use it. A successful use spends one
    /// activation, freeing the slot at zero, then checks whether the hero can still move; a
    /// cancelled target leaves the molus untouched, and an empty or non-activatable slot cancels.
    /// </summary>
    private IEnumerator DoAttemptMolusManualActivation(int molusIndex)
    {
        // if another Molus is already being activated, cancel it (but keep this new as active one)
        if (_activatingMolusIndex != -1)
        {
            yield return StartCoroutine(DoWaitAbortManualMolusActivation());
        }

        yield return StartCoroutine(DoWaitStartAnimateMolusActivationAtIndex(molusIndex));

        // start the game logic
        var molus = _activableMoluses[molusIndex];

        if (molus != null && molus.MolusBehaviour != null && molus.MolusBehaviour.CanBeActivated())
        {
            var activateCoroutine = this.StartCoroutine<bool>(DoWaitHeroActivateMolus(molus, false));

            yield return activateCoroutine.coroutine;

            var hasActivated = activateCoroutine.Value;

            if (hasActivated)
            {
                // Captured before DoWaitStopAnimateMolusActivation starts, because that coroutine
                // sets _activatingMolusIndex to -1 before its first yield.
                var usedMolusIndexToRemove = _activatingMolusIndex;

                StartCoroutine(DoWaitStopAnimateMolusActivation());

                // For example 2 activations left become 1 and only the display changes; 1 left
                // becomes 0, so the slot is freed and its object destroyed.
                var newNumberOfActivationValue = molus.MolusBehaviour.NumberOfActivation - 1;

                if (newNumberOfActivationValue <= 0)
                {
                    _gamePage.RemoveMolusButtonAtIndex(usedMolusIndexToRemove);
                    _activableMoluses[usedMolusIndexToRemove] = null;

                    DestroyImmediate(molus.gameObject);
                }
                else
                {
                    molus.MolusBehaviour.NumberOfActivation--;
                    _gamePage.UpdateMolusDisplay(usedMolusIndexToRemove, newNumberOfActivationValue);
                }

                // Using a molus can leave the hero unable to move, in which case the turn is
                // skipped here and GamePage learns it through the flag.
                var skipPlayerTurn = this.StartCoroutine<bool>(DoSkipPlayerTurnIfCannotMove());

                yield return skipPlayerTurn.coroutine;

                _gamePage.OnManualMolusConsumed(skipPlayerTurn.Value);
            }
        }
        else
        {
            StartCoroutine(DoWaitCancelMolusManualActivation());
        }
    }

    /// <summary>
    /// Abort plus the GamePage cancel notice; used for user cancellation and for a slot that can't
    /// be activated.
    /// </summary>
    private IEnumerator DoWaitCancelMolusManualActivation()
    {
        yield return StartCoroutine(DoWaitAbortManualMolusActivation());
        _gamePage.OnManualMolusActivationCancelled();
    }

    /// <summary>
    /// Storing null in the target holder releases a throw waiting in
    /// DoWaitHeroActivateAndApplyMolusOnTargets, which then reports no activation; highlights stop
    /// after that.
    /// </summary>
    private IEnumerator DoWaitAbortManualMolusActivation()
    {
        _targetTileCoords.SetValue(null);

        yield return StartCoroutine(DoWaitStopHighlightTargetableArea());

        yield return StartCoroutine(DoWaitStopAnimateMolusActivation());
    }

    #endregion Player moves and ends turn subsequent actions (called on input through Exposed Inputs methods)

    #region Visual anim

    /// <summary>
    /// Removes a floating object from the pool model and the live list before its first yield, then
    /// plays the animation for the depop type. Dump and SelfRequest destroy the object themselves;
    /// the two encounter types leave it alive, so callers destroy it with
    /// DoWaitDestroyPoolObjectAfterDepop or keep it, as the inventory does. An unknown type throws.
    /// </summary>
    private IEnumerator DoWaitDepopPoolObject(PoolObjectController poolObjectController, PoolObjectDepopTypeEnum depopType)
    {
        poolObjectController.RaiseOnDepop(depopType);
        Level.GetPool(CurrentPoolId).Items.Remove(poolObjectController.Item);
        CurrentPoolFloatingObjects.Remove(poolObjectController);

        switch (depopType)
        {
            case PoolObjectDepopTypeEnum.EncounterNPC:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationEncounterCharacter(_gameView));
                break;

            case PoolObjectDepopTypeEnum.EncounterHero:
                // Hero encounters update goals before the animation; CheckForAimedGoalsCompletion
                // ignores static molus objects for this trigger.
                CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.PoolObjectDepop, poolObjectController);
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationEncounterCharacter(_gameView));
                break;

            case PoolObjectDepopTypeEnum.Dump:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationDump(_gameView));
                DestroyImmediate(poolObjectController.gameObject);
                break;

            case PoolObjectDepopTypeEnum.SelfRequest:
                yield return StartCoroutine(poolObjectController.PopBehaviour.DoWaitAnimationSelfRemoval(_gameView, 1f));
                DestroyImmediate(poolObjectController.gameObject);
                break;

            default:
                throw new Exception("DoWaitDepopPoolObject : unknown depop type");
        }
    }

    /// <summary>
    /// Waits for the given depop coroutine to finish before destroying the object, so its animation
    /// isn't cut short.
    /// </summary>
    private IEnumerator DoWaitDestroyPoolObjectAfterDepop(YieldInstruction depopCoroutine, PoolObjectController floatingObject)
    {
        yield return depopCoroutine;
        DestroyImmediate(floatingObject.gameObject);
    }

    /// <summary>
    /// Activates a molus for the hero by its activation mode: thrown ones wait for a target and can
    /// be cancelled, equipment ones change the hero's equipment, others apply to the hero. Yields
    /// whether it activated, and only then updates goals with PoolObjectActivated.
    /// </summary>
    private IEnumerator DoWaitHeroActivateMolus(PoolObjectController molus, bool heroIsMoving)
    {
        var hasActivated = false;

        switch (molus.MolusBehaviour.HeroSpecificActivationMode)
        {
            case HeroSpecificMolusActivationModeEnum.ThrowOnTargets:
                _soundManager.PlayThrowableMolusActivatedSound();
                var activationCoroutine = this.StartCoroutine<bool>(DoWaitHeroActivateAndApplyMolusOnTargets(molus));
                yield return activationCoroutine.coroutine;
                hasActivated = activationCoroutine.Value;
                _soundManager.PlayMolusThrownSound();
                break;

            case HeroSpecificMolusActivationModeEnum.ChangeEquipmentPrefab:
                _soundManager.PlayNotThrowableMolusActivatedSound();
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitChangeEquipment(HeroController, _gameView));
                hasActivated = true;
                break;

            default:
                _soundManager.PlayNotThrowableMolusActivatedSound();
                yield return StartCoroutine(HeroController.DoWaitReceiveMolus(molus.MolusBehaviour, heroIsMoving));
                hasActivated = true;
                break;
        }

        if (hasActivated)
        {
            CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum.PoolObjectActivated, molus);
        }

        yield return hasActivated;
    }

    /// <summary>
    /// Highlights the target area, waits frame by frame until a target is set or the activation is
    /// aborted, then throws. With NPCs targeted it applies the molus to them; otherwise it throws
    /// at the tile and dumps the first floating object there, if any. Yields whether a target was
    /// chosen.
    /// </summary>
    private IEnumerator DoWaitHeroActivateAndApplyMolusOnTargets(PoolObjectController molus)
    {
        StartHighlightTargetableArea(molus.MolusBehaviour);

        // Emptied first so a value left from an earlier throw doesn't end the wait at once.
        _targetTileCoords.Empty();
        while (_targetTileCoords.IsEmpty)
        {
            // wait for user input
            yield return null;
        }

        var userDefinedTarget = _targetTileCoords.Value;
        // A null target here comes from DoWaitAbortManualMolusActivation.
        var hasActivated = userDefinedTarget != null;

        if (hasActivated)
        {
            StartCoroutine(DoWaitStopHighlightTargetableArea());

            if (molus.MolusBehaviour.ActivationTrigger == MolusActivationTriggerEnum.OnEncounterHeroOnly)
            {
                // cause otherwise, remove after move, cause it blocks the move
                StartCoroutine(molus.PopBehaviour.DoWaitAnimationSelfRemoval(_gameView, 0.2f));
            }

            var targetedNpcs = GetTargetableNPCsOnTiles(molus.MolusBehaviour, new List<TileCoordinates>() {userDefinedTarget});
            var poolObjects = GetTargetablePoolObjectsOnTiles(molus.MolusBehaviour, new List<TileCoordinates>() {userDefinedTarget});

            // player tutorial level 2
            if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
            {
                // In the ball tutorial level, a throw that hits no NPC or lands at y 4 invites the
                // player to restart.
                if (targetedNpcs.Count == 0 || userDefinedTarget.y == 4)
                {
                    StartCoroutine(_gamePage.DoInviteToRestart());
                }
            }

            if (targetedNpcs.Count > 0)
            {
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitThrowAndApplyMolusOnTargets(userDefinedTarget, targetedNpcs, false, _gameView));
            }
            else
            {
                yield return StartCoroutine(molus.MolusBehaviour.DoWaitThrowMolusOnPoolObject(userDefinedTarget, _gameView));
                if (poolObjects.Count > 0)
                {
                    StartCoroutine(DoWaitDepopPoolObject(poolObjects[0], PoolObjectDepopTypeEnum.Dump));
                }
            }
        }

        yield return hasActivated;
    }

    /// <summary>
    /// Asks the molus for its target area from the hero's tiles and facing, shows it through
    /// GameView, and highlights the NPCs it can target and every floating object in the area.
    /// TargetableTiles is read after StartHighlightSelectableTilesArea, so the highlighting uses
    /// the area GameView stored.
    /// </summary>
    private void StartHighlightTargetableArea(MolusBaseBehaviour molusBehaviour)
    {
        TileCoordinates defaultSelectionCoords;
        var targetableTiles = molusBehaviour.GetTargetableArea(HeroController.GetCurrentOccupiedTiles(), HeroController.CurrentDirection, out defaultSelectionCoords);

        // A default cursor tile is given only once the player has moved with keyboard or joystick;
        // otherwise null is passed.
        _gameView.StartHighlightSelectableTilesArea(HeroController.GetCurrentOccupiedTiles(), targetableTiles, _gamePage.HasAlreadyMovedUsingKeyboardOrJoystick ? defaultSelectionCoords : null);

        var targetableNPCControllers = GetTargetableNPCsOnTiles(molusBehaviour, _gameView.TargetableTiles);
        foreach (var npcController in targetableNPCControllers)
        {
            npcController.StartHighlight();
        }
        
        // player tutorial level 2
        if (UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
        {
            _gamePage.HideMolusTutorialOnBagPanel();

            if (targetableNPCControllers.Count == 1)
            {
                Vector2 arrowVector2;
                // The tutorial arrow position comes from settings, chosen by the single target
                // NPC's row: 5, 4 or any other.
                if (targetableNPCControllers[0].CurrentCoordinates.y == 5)
                {
                    arrowVector2 = ScriptableObjectsManager.Settings.TutorialArrowIfNPCOnTop;
                }
                else if (targetableNPCControllers[0].CurrentCoordinates.y == 4)
                {
                    arrowVector2 = ScriptableObjectsManager.Settings.TutorialArrowIfNPCInMiddle;
                }
                else
                {
                    arrowVector2 = ScriptableObjectsManager.Settings.TutorialArrowIfNPCOnBottom;
                }

                _gamePage.DisplayMolusTutorialTargetArrowAtPosition(arrowVector2);
            }
        }

        var targetablePoolObjectControllers = GetTargetablePoolObjectsOnTiles(molusBehaviour, _gameView.TargetableTiles);
        foreach (var poolObjectController in targetablePoolObjectControllers)
        {
            poolObjectController.StartHighlight();
        }

        _gamePage.OnPlayerAttemptTargetSelection();
    }

    /// <summary>
    /// Stops highlights on every NPC and floating object in the area, targetable or not, then waits
    /// for GameView to clear the area.
    /// </summary>
    private IEnumerator DoWaitStopHighlightTargetableArea()
    {
        var targetableNPCControllers = GetNPCsOnTiles(_gameView.TargetableTiles);

        foreach (var npcController in targetableNPCControllers)
        {
            npcController.StopHighlight();
        }

        if (targetableNPCControllers.Count == 1 && UserDataManager.CurrentChapter == 1 && UserDataManager.CurrentLevel == ScriptableObjectsManager.Settings.BallTutorialLevelNumber)
        {
            _gamePage.HideMolusTutorialArrowOnNPC();
        }

        var targetablePoolObjectControllers = GetFloatingObjectsOnTiles(_gameView.TargetableTiles);
        foreach (var poolObjectController in targetablePoolObjectControllers)
        {
            poolObjectController.StopHighlight();
        }

        yield return StartCoroutine(_gameView.DoWaitStopHighlightArea());
    }

    #endregion Visual anim

    #region Events callbacks

    /// <summary>
    /// Manages on Hero Active Molus Effect setup
    /// </summary>
    private void HeroController_OnMolusEffectAppliedEvent(object sender, EventArgs args)
    {
        // Raised by the hero when a molus effect is set up; GamePage shows the effect's sprite and
        // remaining turns.
        _gamePage.OnEffectiveMolusSetOnHero(HeroController.ActiveMolusSprite, HeroController.ActiveMolusEffect.LastForXRemainingTurns);
    }

    private void HeroController_OnMolusEffectRemovedEvent(object sender, EventArgs args)
    {
        _gamePage.OnEffectiveMolusRemovedFromHero();
    }

    private void HeroController_OnMolusEffectLastForXTurnsChangedEvent(object sender, EventArgs e)
    {
        _gamePage.OnEffectiveMolusUpdate(HeroController.ActiveMolusEffect.LastForXRemainingTurns);
    }

    #endregion Events callbacks

    #region Aimed goal processing

    /// <summary>
    /// For not completed goals : 
    /// Matches current completion status if from user data, and goal index number.
    /// If not completed status, attempts to automatically set it to WillSucceed.
    /// </summary>
    private void SetUpAimedGoalsCompletion()
    {
        // Saved completion per goal, looked up by each goal's UniqueId.
        var goalsCompletionUserData = UserDataManager.GetLevelMission(Level.Chapter, Level.Number).GetGoalMissions();

        foreach (var aimedGoal in Level.Goals)
        {
            aimedGoal.Setup(goalsCompletionUserData[aimedGoal.UniqueId]);

            // Goals not already completed are checked at once, so a goal whose check passes starts
            // at WillSucceed.
            if (aimedGoal.GoalCompletion != GoalCompletionEnum.Completed)
            {
                aimedGoal.CheckAndSetCompletionToWillSucceed();
            }
        }
    }

    /// <summary>
    /// Feeds a trigger to every aim of every open goal (not Completed and not WillFail). An aim
    /// that just failed marks its goal WillFail and stops updating that goal's remaining aims;
    /// otherwise an aim that just succeeded lets the goal try WillSucceed, and the indicator
    /// changes only when that check passes.
    /// </summary>
    private void CheckForAimedGoalsCompletion(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        // discard spell check for medal of poolObject creation trigger
        if (checkTrigger == AimedGoalCompletionTriggerEnum.PoolObjectDepop && poolObject.HasMolusBehaviour && !poolObject.HasMoveableAIBehaviour)
        {
            // Static molus objects met by the hero don't count as a depop trigger; poolObject is
            // read only for PoolObjectDepop, so null is passed for move-count triggers.
            return;
        }

        foreach (var goal in Level.Goals)
        {
            if (goal.GoalCompletion != GoalCompletionEnum.Completed && goal.GoalCompletion != GoalCompletionEnum.WillFail)
            {
                var atLeastAimHasJustSucceed = false;

                foreach (var aim in goal.Aims)
                {
                    var aimUpdateStatus = aim.UpdateOnTrigger(checkTrigger, poolObject);

                    if (aimUpdateStatus == AimStatusUpdateOnTriggerEnum.HasJustFailed)
                    {
                        atLeastAimHasJustSucceed = false;
                        goal.SetCompletionToWillFail();
                        _gamePage.UpdateObjectiveIndicators(goal.Index, GoalCompletionEnum.WillFail);

                        break; // break aimes iteration
                    }

                    if (aimUpdateStatus == AimStatusUpdateOnTriggerEnum.HasJustSucceed)
                    {
                        atLeastAimHasJustSucceed = true;
                    }
                }

                if (atLeastAimHasJustSucceed)
                {
                    if (goal.CheckAndSetCompletionToWillSucceed())
                    {
                        _gamePage.UpdateObjectiveIndicators(goal.Index, GoalCompletionEnum.WillSucceed);
                    }
                }
            }
        }
    }

    #endregion Aimed goal processing

    #region Get Pool items from Model

    /// <summary>
    /// Returns line items of the current pool model covering any of the tiles, once per matching
    /// tile, so a line over two checked tiles appears twice; DoAttemptMoveHero relies on that to
    /// spot a line spanning several planned tiles.
    /// </summary>
    public List<TiledItem> GetCurrentPoolLinesOnTilesFromModel(List<TileCoordinates> areaToCheck)
    {
        var lines = new List<TiledItem>();

        foreach (var tileCoord in areaToCheck)
        {
            var items = Level.GetPool(CurrentPoolId).Items.Where(i => i.Entity.EntityType == EntityTypeEnum.Line && i.GetOccupiedTiles().Contains(tileCoord));

            if (items != null && items.Count() > 0)
            {
                lines.AddRange(items);
            }
        }

        return lines;
    }

    /// <summary>
    /// Corners match by their anchor coordinates only, not by every tile they occupy.
    /// </summary>
    public List<TiledItem> GetCurrentPoolCornersOnTilesFromModel(List<TileCoordinates> areaToCheck)
    {
        var corners = new List<TiledItem>();

        foreach (var tileCoord in areaToCheck)
        {
            var items = Level.GetPool(CurrentPoolId).Items.Where(i => i.Entity.EntityType == EntityTypeEnum.Corner && i.Coordinates.Equals(tileCoord));

            if (items != null && items.Count() > 0)
            {
                corners.AddRange(items);
            }
        }

        return corners;
    }

    /// <summary>
    /// True when any tile lies off the level grid or has no water in the current pool; the bounds
    /// checks come first so the Water index stays in range. An empty list gives false.
    /// </summary>
    public bool IsOutOfCurrentPoolFromModel(List<TileCoordinates> areaToCheck)
    {
        var isOut = false;

        foreach (var tileCoord in areaToCheck)
        {
            if (tileCoord.x < 0 || tileCoord.x >= Level.Width
                                || tileCoord.y < 0 || tileCoord.y >= Level.Height
                                || Level.GetPool(CurrentPoolId).Water[tileCoord.x, tileCoord.y] == null)
            {
                isOut = true;
                break;
            }
        }

        return isOut;
    }

    /// <summary>
    /// False for tiles off the grid or without ground, with groundType left at RaisedGround; true
    /// returns the ground's type.
    /// </summary>
    public bool TileHasGroundType(TileCoordinates tileCoord, out GroundTypeEnum groundType)
    {
        var has = false;
        groundType = GroundTypeEnum.RaisedGround;

        if (tileCoord.x >= 0 && tileCoord.x < Level.Width
            && tileCoord.y >= 0 && tileCoord.y < Level.Height)
        {
            var ground = Level.Grounds[tileCoord.x, tileCoord.y];

            if (ground != null)
            {
                has = true;
                groundType = ground.GroundType;
            }
        }

        return has;
    }

    #endregion Get Pool items from Model

    #region Get controllers

    /// <summary>
    /// True as soon as one tile is covered by a current-pool NPC; false for an empty list.
    /// </summary>
    public bool ExistsNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var exists = false;

        foreach (var tileCoord in areaToCheck)
        {
            exists = CurrentPoolNPCs.Exists(pcc => pcc.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (exists)
            {
                break;
            }
        }

        return exists;
    }

    /// <summary>
    /// Per tile, the portals covering it ordered by DestinationId; a portal over several checked
    /// tiles appears once per tile.
    /// </summary>
    public List<PortalController> GetPortalsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var pcc = new List<PortalController>();

        foreach (var tileCoord in areaToCheck)
        {
            var portalControllersOnTiles = PortalControllers.Where(p => p.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (portalControllersOnTiles != null && portalControllersOnTiles.Count() > 0)
            {
                var portalControllers = portalControllersOnTiles.OrderBy(p => p.Item.DestinationId);

                pcc.AddRange(portalControllers);
            }
        }

        return pcc;
    }

    /// <summary>
    /// Each object is listed once even when it covers several checked tiles.
    /// </summary>
    public List<PoolObjectController> GetFloatingObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var floatingObjectControllers = new List<PoolObjectController>();

        foreach (var tileCoord in areaToCheck)
        {
            var floatingObjects = CurrentPoolFloatingObjects.Where(e => e.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (floatingObjects != null)
            {
                foreach (var floatingObject in floatingObjects)
                {
                    if (!floatingObjectControllers.Contains(floatingObject))
                    {
                        floatingObjectControllers.Add(floatingObject);
                    }
                }
            }
        }

        return floatingObjectControllers;
    }

    public List<PoolObjectController> GetTargetablePoolObjectsOnTiles(MolusBaseBehaviour molusBehaviour, List<TileCoordinates> areaToCheck)
    {
        return GetFloatingObjectsOnTiles(areaToCheck);
    }

    /// <summary>
    /// Unlike the floating-object query, an NPC covering several checked tiles is listed once per
    /// tile, which raises counts taken from this list.
    /// </summary>
    public List<NPCController> GetNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var pcc = new List<NPCController>();

        foreach (var tileCoord in areaToCheck)
        {
            var npcStack = CurrentPoolNPCs.Where(npc => npc.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (npcStack != null && npcStack.Count() > 0)
            {
                pcc.AddRange(npcStack);
            }
        }

        return pcc;
    }

    /// <summary>
    /// Filters by molusBehaviour.CanTarget and lists each NPC once.
    /// </summary>
    public List<NPCController> GetTargetableNPCsOnTiles(MolusBaseBehaviour molusBehaviour, List<TileCoordinates> areaToCheck)
    {
        var pcc = new List<NPCController>();

        foreach (var tileCoord in areaToCheck)
        {
            var npcStack = CurrentPoolNPCs.Where(npc => npc.GetCurrentOccupiedTiles().Contains(tileCoord) && molusBehaviour.CanTarget(npc));

            if (npcStack != null)
            {
                foreach (var npc in npcStack)
                {
                    if (!pcc.Contains(npc))
                    {
                        pcc.Add(npc);
                    }
                }
            }
        }

        return pcc;
    }

    /// <summary>
    /// Non-null water controllers of a pool in column order, x outer and y inner; empty while Level
    /// is null.
    /// </summary>
    public List<WaterController> GetWaterControllersFromPool(int poolId)
    {
        var pwc = new List<WaterController>();

        if (Level != null)
        {
            for (var i = 0; i < Level.Width; i++)
            {
                for (var j = 0; j < Level.Height; j++)
                {
                    var waterController = WaterControllers[poolId][i, j];
                    if (waterController != null)
                    {
                        pwc.Add(waterController);
                    }
                }
            }
        }

        return pwc;
    }

    #region Aliases for Actual Pool

    /// <summary>
    /// Indexes the dictionary, so it throws KeyNotFoundException when no pool with CurrentPoolId
    /// was set up.
    /// </summary>
    private List<NPCController> CurrentPoolNPCs
    {
        get { return NPCControllers[CurrentPoolId]; }
    }

    private List<PoolObjectController> CurrentPoolFloatingObjects
    {
        get { return FloatingObjectControllers[CurrentPoolId]; }
    }

    #endregion Aliases for Actual Pool

    #region Existence checks for MoveAI rules application

    /// <summary>
    /// Every floating object counts except molus objects whose trigger is OnEncounterHeroOnly;
    /// stops at the first tile that has one.
    /// </summary>
    public bool ExistsStaticPoolObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var exists = false;

        foreach (var tileCoord in areaToCheck)
        {
            exists = CurrentPoolFloatingObjects.Exists(e =>
                (!e.HasMolusBehaviour || e.MolusBehaviour.ActivationTrigger != MolusActivationTriggerEnum.OnEncounterHeroOnly)
                && e.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (exists)
            {
                break;
            }
        }

        return exists;
    }

    /// <summary>
    /// Static here means an NPC without a move AI.
    /// </summary>
    public bool ExistsStaticNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var exists = false;

        foreach (var tileCoord in areaToCheck)
        {
            exists = CurrentPoolNPCs.Exists(e => !e.HasMoveableAIBehaviour && e.GetCurrentOccupiedTiles().Contains(tileCoord));

            if (exists)
            {
                break;
            }
        }

        return exists;
    }

    /// <summary>
    /// Uses forseen tiles, so it reflects the positions planned for this step; each NPC is listed
    /// once.
    /// </summary>
    private List<NPCController> GetForseenNPCsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var npcsOnForseenTiles = new List<NPCController>();

        foreach (var npcController in CurrentPoolNPCs)
        {
            if (GameDataHelper.ExistsAreaIntersection(areaToCheck, npcController.GetForseenOccupiedTiles()))
            {
                if (!npcsOnForseenTiles.Contains(npcController))
                {
                    npcsOnForseenTiles.Add(npcController);
                }
            }
        }

        return npcsOnForseenTiles;
    }

    /// <summary>
    /// Same as GetForseenNPCsOnTiles, over the planned tiles of floating objects.
    /// </summary>
    private List<PoolObjectController> GetForseenFloatingObjectsOnTiles(List<TileCoordinates> areaToCheck)
    {
        var floatingObjectsOnForseenTiles = new List<PoolObjectController>();

        foreach (var floatingObject in CurrentPoolFloatingObjects)
        {
            if (GameDataHelper.ExistsAreaIntersection(areaToCheck, floatingObject.GetForseenOccupiedTiles()))
            {
                if (!floatingObjectsOnForseenTiles.Contains(floatingObject))
                {
                    floatingObjectsOnForseenTiles.Add(floatingObject);
                }
            }
        }

        return floatingObjectsOnForseenTiles;
    }

    #endregion Existence checks for MoveAI rules application

    #endregion Get controllers

    #endregion Different-purposed method encapsulation

    #endregion Methods
}
