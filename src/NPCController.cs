/*
 * Connects an NPC's item game object components (setup, optional move behaviour, optional molus
 * receiver, AI logic scripts and pop visual) to its Character item and to this controller.
 * Movement is optional: without a MoveableNPCBehaviour the NPC cannot move, and EndMove only
 * resets its rearrange offsets. During a move, the forseen fields and WillCompleteMove describe
 * the predicted outcome. EndMove uses them to count a completed move and then clears them. Whether
 * a molus effect can be applied, and what happens when it cannot, can be handed to an optional
 * MolusConditionalReceiverController. Clones made by InstanciateCloneOnLayer get their own
 * Character built from this item.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCController : CharacterBaseController, IMoveableNPCController
{
    /// <summary>
    /// Serialized but hidden, so the reference is carried along when Instantiate clones this
    /// controller.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected MoveableNPCBehaviour _moveBehaviour;
    [HideInInspector]
    [SerializeField]
    private CharacterBasePopVisualBehaviour _popBehaviour;

    //Used while rearranging
    public float OffsetXRearrange { get; set; }
    /// <summary>
    /// Reset to 0 together with the other rearrange values at every EndMove.
    /// </summary>
    public float OffsetYRearrange { get; set; }
    //Used while rearranging
    public float OffsetScaleRearrange { get; set; }
    //Used while rearranging to make a NPC pass above all
    public int SortingOrderRearrange { get; set; }
    //Direction and bounce back not known at start move but only when a frontal crash occures
    public BounceBackTypeEnum ForseenBounceBackFromFrontalCrash { get; set; }
    //Whether the move will be completed (if WillCompleteMove == false then ForseenCoordinates, ForseenDirection = None and ForseenBounceBackFromFrontalCrash = none)
    public bool WillCompleteMove { get; set; }


    [HideInInspector]
    [SerializeField]
    protected MolusConditionalReceiverController _molusConditionalReceiverController;
    
    public CharacterBasePopVisualBehaviour PopBehaviour { get { return _popBehaviour; } }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _moveBehaviour = null;
        _molusConditionalReceiverController = null;
    }

    //Used by clone to change its item (avoid stack overflow)
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        base.SetupComponents(preserveExistingValues);

        //Setup all setup properties of itemGameObject != setup of controller which contains only generic properties
        NPCControllerSetup myNPCSetup = _itemGameObject.SafeGetComponent<NPCControllerSetup>();
        // Unlike a hero, an NPC loads its threat level from its setup component.
        Item.LoadCharacterValues(myNPCSetup.SkipXTurnsByDefault, myNPCSetup.ThreatLevelByDefault, preserveExistingValues);

        _moveBehaviour = _itemGameObject.SafeGetComponent<MoveableNPCBehaviour>();
        // Without a move behaviour, no moving values are loaded and HasMoveableAIBehaviour stays
        // false.
        if (_moveBehaviour != null)
        {
            _moveBehaviour.SetNPCController(this);
            Item.LoadMovingValues(_moveBehaviour.NbMovesPerTurnByDefault, 0, preserveExistingValues);
        }

        // Without a MolusConditionalReceiverController, an NPC cannot receive a molus by default.
        var molusEffectReceiverDefaultValue = false;
        _molusConditionalReceiverController = _itemGameObject.SafeGetComponent<MolusConditionalReceiverController>();
        if (_molusConditionalReceiverController != null)
        {
            molusEffectReceiverDefaultValue = _molusConditionalReceiverController.CanReceiveMolusByDefault;
        }
        Item.LoadMolusEffectReceiverValues(molusEffectReceiverDefaultValue, preserveExistingValues);

        // Every NPCBaseBehaviour on the item object receives this controller, so several AI
        // scripts can work with the same NPC.
        var allNPCAILogic = new List<NPCBaseBehaviour>();
        _itemGameObject.GetComponents<NPCBaseBehaviour>(allNPCAILogic);

        foreach(var npcAILogic in allNPCAILogic)
        {
            npcAILogic.SetNPCController(this);
        }

        _popBehaviour = _itemGameObject.GetComponent<CharacterBasePopVisualBehaviour>();
        _popBehaviour.SetCharacterController(this);
    }

    protected override void CheckRulesConsistency()
    {
        // The size rule applies only to moving NPCs. For example, a moving 2x1 NPC with
        // ThreatLevel 0 throws, while the same NPC with ThreatLevel 1 passes.
        if (this.HasMoveableAIBehaviour)
        {
            if (this.Item.Width > 1 || this.Item.Height > 1)
            {
                if (!IsThreateningCharacter)
                {
                    throw new System.Exception("RULE CONSISTENCY VIOLATION : A NPC having a size different from 1x1 cannot rearrange and then must be threatening (= ThreatLevel must be > 1). Incriminated : " + gameObject.name);
                }
            }
        }
    }

    public NPCController InstanciateCloneOnLayer(PoolLayerEnum layer)
    {
        // The clone gets a new Character built from this item instead of sharing the same
        // reference, so changes to the clone's data go to its own object.
        var instance = Instantiate<NPCController>(this);

        instance.Item = new Character(this.Item);

        instance.transform.SetParent(_gameView.GetLayerTransform(layer));
        return instance;
    }

    // Called at the beginning of a turn
    public event System.EventHandler OnTurnStartedEvent;
    protected void RaiseOnTurnStarted() { if (OnTurnStartedEvent != null) OnTurnStartedEvent(this, new System.EventArgs()); }
    /// <summary>
    /// The base implementation only raises OnTurnStartedEvent.
    /// </summary>
    public virtual void StartTurn()
    {
        RaiseOnTurnStarted();
    }

    //Called when a NPC tries to catch a molus that has his Pop animation finished
    public override bool CanApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
        // The receiver component is consulted only when the NPC is not skipping turns forever and
        // its item can receive a molus.
        var canMake = !WillSkipTurnForever && Item.CanReceiveMolus;
        if (canMake && _molusConditionalReceiverController != null)
        {
            canMake = _molusConditionalReceiverController.CanApplyMolusEffectOfMolus(molus);
        }
        return canMake;
    }
    
    //Called after a failed attempt to make an active molus effect
    protected override void FallBackCannotApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
        // A receiver component replaces the base fallback entirely.
        if (_molusConditionalReceiverController != null)
        {
            _molusConditionalReceiverController.FallBackCannotApplyMolusEffectOfMolus(molus);
        }
        else
        {
            base.FallBackCannotApplyMolusEffectOfMolus(molus);
        }
    }


    //IMovable
    public override bool CanMove(int currentMove)
    {
        var can = false;
        // Uses the same conditions as a hero, and also requires a move behaviour.
        if (HasMoveableAIBehaviour && Item.SkipXTurns == 0 && Item.SkipXTurnsMolusEffectOffset == 0 && Item.NbMovesPerTurn >= currentMove)
        {
            can = true;
        }
        return can;
    }

    public override void EndMove()
    {
        if (this.HasMoveableAIBehaviour)
        {
            // A move is counted only when it was predicted to complete.
            if (WillCompleteMove)
            {
                Item.NbCompletedMoves++;

                MoveableAIBehaviour.EndMove();
            }

            // Clears the prediction after every move of a moving NPC, completed or not, so a later
            // GetForseenOccupiedTiles does not reuse it.
            WillCompleteMove = false;

            //Reset Forseen data
            ForseenCoordinates = null;
            ForseenDirection = DirectionEnum.None;
            ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.None;
        }

        //Reset Rearrange data
        OffsetXRearrange = 0.0f;
        OffsetYRearrange = 0.0f;
        OffsetScaleRearrange = 0.0f;
        SortingOrderRearrange = 0;
    }

    //ACCESSORS
    public AbstractMoveableAIBaseBehaviour MoveableAIBehaviour { get { return _moveBehaviour; } }
    public bool HasMoveableAIBehaviour { get { return _moveBehaviour != null; } }
    /// <summary>
    /// Any threat level above 0 counts as threatening.
    /// </summary>
    public bool IsThreateningCharacter { get { return Item.ThreatLevel > 0; } }
    public List<TileCoordinates> GetForseenOccupiedTiles()
    {
        List<TileCoordinates> forseenOccupiedTiles;
        // Predicted tiles are used only for a moving NPC with forseen coordinates and no predicted
        // bounce back. A frontal crash that sets a bounce-back type makes this return the current
        // tiles instead.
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
    public PoolObjectController EmitPoolObject(PoolObject item)
    {
        return _gameView.EmitPoolObject(item);
    }
    public PoolObjectController GetRegisteredEmittedIfAny()
    {
        // Returns null when the item object has no emitter.
        EmitterBaseBehaviour emitter = _itemGameObject.SafeGetComponent<EmitterBaseBehaviour>();
        if (emitter != null)
        {
            return emitter.RegisteredEmittedController;
        }
        return null;
    }
    public void RewireRegisteredEmitted(PoolObjectController clonedEmitted)
    {
        EmitterBaseBehaviour emitter = _itemGameObject.SafeGetComponent<EmitterBaseBehaviour>(true);
        if (emitter != null)
        {
            emitter.RegisterEmitted(clonedEmitted);
        }
    }
}
