/*
 * Controls a tiled pool object, which is a floating object, a static molus or a moving molus
 * depending on which behaviours its item game object carries. SetupComponents links the optional
 * water shades, move and molus behaviours, and the pop visual, back to this controller. Start then
 * checks the combination and throws if it is not allowed. Moving follows the same pattern as NPCs:
 * UpdateForseenCoordinatesAndDirection stores a prediction, and EndMove counts the move and clears
 * the prediction. A highlight shakes the transform in an endless DOTween loop until StopHighlight
 * kills the tween and restores the position.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class PoolObjectController : GenericTiledItemController<PoolObject>, IWaterShadeable, IMoveable, IMoveablePoolObjectController, IMoveableAIController
{
    /// <summary>
    /// Serialized but hidden, so the reference is carried along when InstanciateCloneOnLayer clones
    /// this controller.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    [HideInInspector]
    [SerializeField]
    private WaterShadesController _waterShadesController;
    [HideInInspector]
    [SerializeField]
    private MolusBaseBehaviour _molusBehaviour;
    [HideInInspector]
    [SerializeField]
    private MoveablePoolObjectBehaviour _moveBehaviour;
    [HideInInspector]
    [SerializeField]
    private PoolObjectBasePopVisualBehaviour _popBehaviour;

    public WaterShadesController WaterShadesController { get { return _waterShadesController; } }

    //Direction and destination coordinates, known after start move
    public DirectionEnum ForseenDirection { get; set; }
    public TileCoordinates ForseenCoordinates { get; set; }
    //Direction and bounce back not known at start move but only when a frontal crash occures
    public BounceBackTypeEnum ForseenBounceBackFromFrontalCrash { get; set; }
    //Whether the move will be completed (if WillCompleteMove == false then ForseenCoordinates, ForseenDirection = None and ForseenBounceBackFromFrontalCrash = none)
    public bool WillCompleteMove { get; set; }

    public PoolObjectBasePopVisualBehaviour PopBehaviour { get { return _popBehaviour; } }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _spriteRenderer = null;
        _waterShadesController = null;
        _moveBehaviour = null;
        _molusBehaviour = null;
    }

    /// <summary>
    /// An invalid behaviour combination throws here when the object starts.
    /// </summary>
    private void Start()
    {
        CheckRulesConsistency();
    }

    /// <summary>
    /// Allowed combinations: a moving molus with trigger OnEncounterAnyCharacter and a
    /// MovingMolusPopVisualBehaviour, a static molus with a MolusPopVisualBehaviour, and a
    /// non-moving floating object with a FloatingObjectPopVisualBehaviour. Every other combination
    /// throws.
    /// </summary>
    private void CheckRulesConsistency()
    {
        if (this.HasMolusBehaviour)
        {
            if (this.HasMoveableAIBehaviour)
            {
                if (this.MolusBehaviour.ActivationTrigger != MolusActivationTriggerEnum.OnEncounterAnyCharacter)
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A moving molus must have its ActivationTrigger set to OnEncounterAnyCharacter");
                }
                else if (!(_popBehaviour is MovingMolusPopVisualBehaviour))
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A moving molus must have a MovingMolusPopVisualBehaviour. Incriminated : " + this.name);
                }
            }
            else if (!(_popBehaviour is MolusPopVisualBehaviour))
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A molus (not moving) must have a MolusPopVisualBehaviour. Incriminated : " + this.name);
            }
        }
        else
        {
            if (this.HasMoveableAIBehaviour)
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A floating object (not a molus) cannot be moveable. Incriminated : " + this.name);
            }
            else if (!(_popBehaviour is FloatingObjectPopVisualBehaviour))
            {
                throw new System.Exception("RULE CONSISTENCY VIOLATION : A floating object (not a molus) must have a FloatingObjectPopVisualBehaviour. Incriminated : " + this.name);
            }
        }
    }

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Pool));
    }
    protected override void SetupSpriteRenderer()
    {
        _spriteRenderer = _itemGameObject.SafeGetComponent<SpriteRenderer>();
        if (_spriteRenderer == null)
        {
            // When the object has no renderer of its own, the first SpriteRenderer found in its
            // children is used; this expects at least one to exist.
            var spriteRenderers = _itemGameObject.GetComponentsInChildren<SpriteRenderer>();
            _spriteRenderer = spriteRenderers[0];
        }

        //Updating Sprite only if _spriteRenderer.gameObject does not have a MultipleSpritesController
        //Otherwise the sprite is assigned by the MultipleSpritesController
        if (!_spriteRenderer.gameObject.HasComponent<MultipleSpritesController>())
        {
            // Loads the sprite named by Item.SpriteName from the asset bundle named in the
            // settings.
            var sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName);
            _spriteRenderer.sprite = sprite;
        }

        //Updating SortingOrder
        _spriteRenderer.sortingOrder = Item.SortingOrder;
    }

    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        // The water shades, move and molus behaviours are optional and null-checked; the pop
        // visual is not.
        _waterShadesController = _itemGameObject.SafeGetComponent<WaterShadesController>();
        if (_waterShadesController != null)
        {
            _waterShadesController.SetupFromIWaterShadeable(this);
        }

        _moveBehaviour = _itemGameObject.SafeGetComponent<MoveablePoolObjectBehaviour>();
        if (_moveBehaviour != null)
        {
            _moveBehaviour.SetPoolObjectController(this);
            Item.LoadMovingValues(_moveBehaviour.NbMovesPerTurnByDefault, 0, preserveExistingValues);
        }

        _molusBehaviour = _itemGameObject.SafeGetComponent<MolusBaseBehaviour>();
        if (_molusBehaviour != null)
        {
            _molusBehaviour.PoolObjectController = this;
        }

        // Every pool object is expected to carry a pop visual; CheckRulesConsistency later checks
        // its type.
        _popBehaviour = _itemGameObject.GetComponent<PoolObjectBasePopVisualBehaviour>();
        _popBehaviour.SetPoolObjectController(this);
    }

    public PoolObjectController InstanciateCloneOnLayer(PoolLayerEnum layer)
    {
        // The clone gets a new PoolObject built from this item instead of sharing the same
        // reference.
        var instance = Instantiate<PoolObjectController>(this);
        instance.Item = new PoolObject(this.Item);

        instance.transform.SetParent(_gameView.GetLayerTransform(layer));
        return instance;
    }

    //Called when a cell (with molus(es) on it) is selectionned
    public override void StartHighlight()
    {
        AnimateShake();
    }
    public override void StopHighlight()
    {
        // Killing the shake and then refreshing the position moves the object back from wherever
        // the shake left it.
        transform.DOKill();
        RefreshPosition();
    }
    private void AnimateShake()
    {
        // Killing first keeps shakes from stacking when highlight starts again. The shake lasts
        // 0.3 s with strength 0.025, and SetLoops(-1) repeats it until it is killed.
        transform.DOKill();
        transform.DOShakePosition(0.300f, 0.025f).SetLoops(-1);
    }

    //Called when Depop
    public event DepopEventHandler OnDepopEvent;
    public void RaiseOnDepop(PoolObjectDepopTypeEnum depopType) { if (OnDepopEvent != null) OnDepopEvent(this, new DepopEventArgs(depopType)); }
    public bool IsRequestingDepop { get; set; }

    //ACCESSORS
    public MolusBaseBehaviour MolusBehaviour { get { return _molusBehaviour; } }
    public bool HasMolusBehaviour { get { return _molusBehaviour != null; } }
    /// <summary>
    /// Returns the sprite currently on the renderer, which may be one set by a
    /// MultipleSpritesController.
    /// </summary>
    public Sprite MolusSprite { get { return _spriteRenderer.sprite; } }
    public SpriteRenderer SpriteRenderer { get { return _spriteRenderer; } }

    //IMoveableControllerInterface
    public bool CanMove(int currentMove)
    {
        var canMove = false;
        if (HasMoveableAIBehaviour && Item.NbMovesPerTurn >= currentMove)
        {
            canMove = true;
        }
        return canMove;
    }

    public void EndMove()
    {
        if (this.HasMoveableAIBehaviour)
        {
            // A move is counted only when it was predicted to complete.
            if (WillCompleteMove)
            {
                Item.NbCompletedMoves++;

                MoveableAIBehaviour.EndMove();
            }

            // Clears the prediction after every move, completed or not.
            WillCompleteMove = false;

            //Reset Forseen data
            ForseenDirection = DirectionEnum.None;
            ForseenCoordinates = null;
            ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.None;
        }
    }
    public void UpdateForseenCoordinatesAndDirection(TileCoordinates forseenCoordinates, DirectionEnum forseenDirection)
    {
        // The stored prediction is used by GetForseenOccupiedTiles until EndMove clears it.
        ForseenCoordinates = forseenCoordinates;
        ForseenDirection = forseenDirection;
    }
    
    public AbstractMoveableAIBaseBehaviour MoveableAIBehaviour { get { return _moveBehaviour; } }
    public bool HasMoveableAIBehaviour { get { return _moveBehaviour != null; } }
    public List<TileCoordinates> GetForseenOccupiedTiles()
    {
        List<TileCoordinates> forseenOccupiedTiles;
        // Predicted tiles are used only for a moving object with forseen coordinates and no
        // predicted bounce back; otherwise the current tiles are returned.
        if (HasMoveableAIBehaviour && ForseenCoordinates != null && ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
        {
            forseenOccupiedTiles = GetOccupiedTilesAtCoordAndDirection(ForseenCoordinates, ForseenDirection);
        }
        else
        {
            forseenOccupiedTiles = this.GetCurrentOccupiedTiles();
        }

        return forseenOccupiedTiles;
    }

    /// <summary>
    /// Read-through views of the item's move count, direction and coordinates.
    /// </summary>
    public int NbCompletedMoves { get { return Item.NbCompletedMoves; } }
    public DirectionEnum CurrentDirection { get { return Item.Direction; } }
    public TileCoordinates CurrentCoordinates { get { return Item.Coordinates; } }
}
