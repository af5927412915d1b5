using System.Collections;
using UnityEngine;

/// <summary>
/// Base controller of the swimmers (hero and NPCs): turn count-downs, the single active molus
/// effect and the swap of the item prefab.
/// </summary>
public abstract class CharacterBaseController : GenericTiledItemController<Character>, IMoveable, IMolusEffectReceiverRestricted, IWaterShadeable
{
    [HideInInspector]
    [SerializeField]
    protected AbstractMolusEffectBaseBehaviour _activeMolusEffect;

    private SpriteRenderer _mainSpriteRenderer;
    private WaterShadesController _waterShadesController;
    private AbstractMolusEffectReceiverBaseVisualBehaviour _molusEffectReceiverVisualBehaviour;

    //Direction and destination coordinates, known after start move
    public TileCoordinates ForseenCoordinates { get; set; }
    public DirectionEnum ForseenDirection { get; set; }

    /// <summary>
    /// One-shot: the next turn end leaves the molus skip offset as it is, then clears this flag.
    /// </summary>
    public bool DoNotCountDownNextTurnFromSkipXTurnsMolusOffset { get; set; }

    #region MONO METHODS

    /// <summary>
    /// Runs at Start, once the item and the components are set up.
    /// </summary>
    private void Start()
    {
        CheckRulesConsistency();
    }

    protected virtual void CheckRulesConsistency()
    {
    }

    #endregion

    #region SETUP

    /// <summary>
    /// Fetches the components of the item object that the controller exposes.
    /// </summary>
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        base.SetupComponents(preserveExistingValues);

        _mainSpriteRenderer = _itemGameObject.SafeGetComponent<SpriteRenderer>(true);

        _waterShadesController = _itemGameObject.SafeGetComponent<WaterShadesController>(false);
        if (_waterShadesController != null)
        {
            _waterShadesController.SetupFromIWaterShadeable(this);
        }

        _molusEffectReceiverVisualBehaviour = _itemGameObject.SafeGetComponent<AbstractMolusEffectReceiverBaseVisualBehaviour>(false);
    }

    #endregion

    #region TURNS

    //Called at the end of a turn, after the count-downs
    public event System.EventHandler OnTurnEndedEvent;
    private void RaiseOnTurnEnded()
    {
        if (OnTurnEndedEvent != null)
        {
            OnTurnEndedEvent(this, new System.EventArgs());
        }
    }

    /// <summary>
    /// Counts the skipped turns down, then the molus skip offset, then the active effect (removed
    /// once no turn remains), and only then tells the listeners. NbCompletedMoves is not reset.
    /// </summary>
    public void EndTurn()
    {
        if (Item.SkipXTurns > 0)
        {
            Item.SkipXTurns--;
        }

        if (DoNotCountDownNextTurnFromSkipXTurnsMolusOffset)
        {
            DoNotCountDownNextTurnFromSkipXTurnsMolusOffset = false;
        }
        else if (Item.SkipXTurnsMolusEffectOffset > 0)
        {
            Item.SkipXTurnsMolusEffectOffset--;
        }

        if (_activeMolusEffect != null)
        {
            _activeMolusEffect.CountDownFromRemainingTurns();
            if (_activeMolusEffect.LastForXRemainingTurns == 0)
            {
                RemoveActiveMolusEffect();
            }
        }

        RaiseOnTurnEnded();
    }

    /// <summary>
    /// -1 as the molus skip offset: never counted down, only an effect withdrawal clears it.
    /// </summary>
    public void ForceSkipTurnsForever()
    {
        Item.SkipXTurnsMolusEffectOffset = -1;
    }

    public void UpdateSkipXTurns(int skipXTurns)
    {
        Item.SkipXTurns = skipXTurns;
    }

    public void UpdateSkipXTurnsMolusEffectOffset(int skipXTurnsMolusEffectOffset)
    {
        Item.SkipXTurnsMolusEffectOffset = skipXTurnsMolusEffectOffset;
    }

    public void UpdateNbMovesPerTurn(int nbMovesPerTurn)
    {
        Item.NbMovesPerTurn = nbMovesPerTurn;
    }

    public abstract bool CanMove(int currentMove);

    public abstract void EndMove();

    public void UpdateForseenCoordinatesAndDirection(TileCoordinates forseenCoordinates, DirectionEnum forseenDirection)
    {
        ForseenCoordinates = forseenCoordinates;
        ForseenDirection = forseenDirection;
    }

    #endregion

    #region MOLUS EFFECTS

    /// <summary>
    /// Replaces the active effect by the molus's one and applies it, or hands over to the fallback
    /// when this character refuses it.
    /// </summary>
    public IEnumerator DoWaitReceiveMolus(MolusBaseBehaviour molus, bool receiverIsMoving)
    {
        if (CanApplyMolusEffectOfMolus(molus))
        {
            if (_activeMolusEffect != null)
            {
                RemoveActiveMolusEffect();
            }

            SetupActiveMolusEffect(molus);
            _activeMolusEffect.Apply(receiverIsMoving, _gameView);
        }
        else
        {
            FallBackCannotApplyMolusEffectOfMolus(molus);
        }

        yield break;
    }

    public virtual bool CanApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
        return Item.CanReceiveMolus;
    }

    protected virtual void FallBackCannotApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
    }

    /// <summary>
    /// The effect is a copy of the molus's effect component, added on the controller object (not on
    /// the item, which a prefab swap replaces). Only one effect component is allowed per object.
    /// </summary>
    protected virtual void SetupActiveMolusEffect(MolusBaseBehaviour molus)
    {
        AbstractMolusEffectBaseBehaviour previousEffect = gameObject.SafeGetComponent<AbstractMolusEffectBaseBehaviour>(false);
        if (previousEffect != null)
        {
            DestroyImmediate(previousEffect);
        }

        _activeMolusEffect = (AbstractMolusEffectBaseBehaviour)gameObject.AddComponent(molus.MolusEffectBehaviour.GetType());
        _activeMolusEffect.Setup(this, molus);
    }

    protected virtual void RemoveActiveMolusEffect()
    {
        if (_activeMolusEffect != null)
        {
            AbstractMolusEffectBaseBehaviour molusEffect = _activeMolusEffect;
            _activeMolusEffect = null;

            molusEffect.Withdraw();
            DestroyImmediate(molusEffect);
        }
    }

    #endregion

    #region PREFAB

    public void UpdatePrefab(GameObject prefab)
    {
        UpdatePrefabAtNewCoordinatesAndDirection(prefab, Item.Coordinates, Item.Direction);
    }

    /// <summary>
    /// Replaces the item object by a new instance of prefab, placed at coords and direction with the
    /// prefab's size; components are set up again with their default values.
    /// </summary>
    public void UpdatePrefabAtNewCoordinatesAndDirection(GameObject prefab, TileCoordinates coords, DirectionEnum direction)
    {
        Item.Entity.Prefab = prefab;
        Item.Coordinates = coords;
        Item.Direction = direction;

        // The size follows the path finding of the prefab: 1x2 (board, kayak), 2x1 (noodle) or 1x1.
        if (prefab.HasComponent<PathFinding1x2BaseBehaviour>())
        {
            Item.LoadTiledItemValues(1, 2);
        }
        else if (prefab.HasComponent<PathFinding2x1BaseBehaviour>())
        {
            Item.LoadTiledItemValues(2, 1);
        }
        else
        {
            Item.LoadTiledItemValues(1, 1);
        }

        DestroyImmediate(_itemGameObject);
        _itemGameObject = Instantiate(prefab, transform, false);
        _itemGameObject.name = prefab.name;

        RefreshPosition();
        SetupSpriteRenderer();
        SetupComponents(false);
    }

    #endregion

    #region ACCESSORS

    public AbstractMolusEffectBaseBehaviour ActiveMolusEffect { get { return _activeMolusEffect; } }
    public bool WillSkipTurnForever { get { return Item.SkipXTurns == -1 || Item.SkipXTurnsMolusEffectOffset == -1; } }

    public TileCoordinates CurrentCoordinates { get { return Item.Coordinates; } }
    public DirectionEnum CurrentDirection { get { return Item.Direction; } }
    public int NbCompletedMoves { get { return Item.NbCompletedMoves; } }
    public int NbMovesPerTurn { get { return Item.NbMovesPerTurn; } }

    public GameObject Prefab { get { return Item.Entity.Prefab; } }
    public Transform SpritesTransform { get { return _itemGameObject.transform; } }
    public SpriteRenderer MainSpriteRenderer { get { return _mainSpriteRenderer; } }
    public WaterShadesController WaterShadesController { get { return _waterShadesController; } }
    public AbstractMolusEffectReceiverBaseVisualBehaviour MolusEffectReceiverVisualBehaviour { get { return _molusEffectReceiverVisualBehaviour; } }

    #endregion
}
