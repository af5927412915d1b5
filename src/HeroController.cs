/*
 * Connects the hero's item game object to its Character item and to this controller, tracks the
 * hero's active molus effect and re-raises its changes as this controller's own events.
 * SetupComponents fills Item from the HeroControllerSetup and MoveableHeroBehaviour defaults,
 * passing preserveExistingValues through, and gives the move and pop behaviours a reference back
 * to this controller. When a molus effect is set up, the controller subscribes to the effect's
 * turn-count event, stores its sprite and raises a setup event. Removal detaches that handler and
 * raises a removed event. CanMove and EndMove decide whether a move is allowed and count completed
 * moves.
 */
using UnityEngine;

public class HeroController : CharacterBaseController
{
    protected MoveableHeroBehaviour _moveBehaviour;
    private CharacterBasePopVisualBehaviour _popBehaviour;
    
    public Sprite ActiveMolusSprite { get; private set; }

    protected override void OnDestroy()
    {
        // Detaches the forwarding handler so the effect stops calling back into a controller that
        // is being destroyed.
        if (_activeMolusEffect != null)
        {
            _activeMolusEffect.OnLastForXTurnsChangedEvent -= ActiveMolusEffect_OnLastForXTurnsChangedEvent;
        }
        _moveBehaviour = null;
        base.OnDestroy();
    }

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Level));
    }

    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        base.SetupComponents();

        var mySetup = _itemGameObject.SafeGetComponent<HeroControllerSetup>();
        // A hero always loads a threat level of 0; only the skip-turn default comes from the setup
        // component.
        Item.LoadCharacterValues(mySetup.SkipXTurnsByDefault, 0, preserveExistingValues);

        _moveBehaviour = _itemGameObject.SafeGetComponent<MoveableHeroBehaviour>();
        // Gives the move behaviour a reference back to this controller.
        _moveBehaviour.MoveableController = this;
        Item.LoadMovingValues(_moveBehaviour.NbMovesPerTurnByDefault, 0, preserveExistingValues);

        // A hero's molus-receiver default is always true, with no component consulted.
        Item.LoadMolusEffectReceiverValues(true, preserveExistingValues);

        _popBehaviour = _itemGameObject.GetComponent<CharacterBasePopVisualBehaviour>();
        _popBehaviour.SetCharacterController(this);
    }

    protected override void CheckRulesConsistency()
    {
        base.CheckRulesConsistency();
    }

    protected override void SetupActiveMolusEffect(MolusBaseBehaviour molus)
    {
        base.SetupActiveMolusEffect(molus);

        // Listeners of this controller learn about turn-count changes through
        // RaiseOnMolusEffectLastForXTurnsChanged, without subscribing to each effect.
        _activeMolusEffect.OnLastForXTurnsChangedEvent += ActiveMolusEffect_OnLastForXTurnsChangedEvent;
        ActiveMolusSprite = molus.MolusSprite;
        RaiseOnActiveMolusEffectSetup();
    }

    protected override void RemoveActiveMolusEffect()
    {
        // Detaching before the base call targets the effect that is about to be removed.
        if (_activeMolusEffect != null)
        {
            _activeMolusEffect.OnLastForXTurnsChangedEvent -= ActiveMolusEffect_OnLastForXTurnsChangedEvent;
        }
        base.RemoveActiveMolusEffect();
        RaiseOnActiveMolusEffectRemoved();
    }

    /// <summary>
    /// Does nothing when there is no active effect. With doNotRaiseMolusRemovedEvent true, it
    /// detaches the handler and calls the base removal directly, bypassing this class's override
    /// and so its removed event. Otherwise it goes through RemoveActiveMolusEffect, which raises
    /// the removed event.
    /// </summary>
    public void ForceRemoveActiveMolusEffect(bool doNotRaiseMolusRemovedEvent = false)
    {
        if (_activeMolusEffect != null)
        {
            if (doNotRaiseMolusRemovedEvent)
            {
                if (_activeMolusEffect != null)
                {
                    _activeMolusEffect.OnLastForXTurnsChangedEvent -= ActiveMolusEffect_OnLastForXTurnsChangedEvent;
                }
                base.RemoveActiveMolusEffect();
                return;
            }
            RemoveActiveMolusEffect();
        }
    }

    private void ActiveMolusEffect_OnLastForXTurnsChangedEvent(object sender, System.EventArgs e)
    {
        RaiseOnMolusEffectLastForXTurnsChanged();
    }

    //Called after the setup of an active molus effect
    public event System.EventHandler OnActiveMolusEffectSetupEvent;
    /// <summary>
    /// Each raiser invokes its handlers synchronously with empty EventArgs and does nothing when
    /// there are no subscribers.
    /// </summary>
    public void RaiseOnActiveMolusEffectSetup() { if (OnActiveMolusEffectSetupEvent != null) OnActiveMolusEffectSetupEvent(this, new System.EventArgs()); }

    //Called after the removal of an active molus effect
    public event System.EventHandler OnActiveMolusEffectRemovedEvent;
    public void RaiseOnActiveMolusEffectRemoved() { if (OnActiveMolusEffectRemovedEvent != null) OnActiveMolusEffectRemovedEvent(this, new System.EventArgs()); }

    //Called after changing the LastForXTurns property of an existing molus effect
    public event System.EventHandler OnMolusEffectLastForXTurnsChangedEvent;
    public void RaiseOnMolusEffectLastForXTurnsChanged() { if (OnMolusEffectLastForXTurnsChangedEvent != null) OnMolusEffectLastForXTurnsChangedEvent(this, new System.EventArgs()); }

    /// <summary>
    /// A move is allowed only with no turns left to skip, no skip offset from a molus effect, and
    /// currentMove not above NbMovesPerTurn. For example, with NbMovesPerTurn 2, currentMove 2
    /// passes and currentMove 3 fails.
    /// </summary>
    public override bool CanMove(int currentMove)
    {
        if (Item.SkipXTurns == 0 && Item.SkipXTurnsMolusEffectOffset == 0 && Item.NbMovesPerTurn >= currentMove)
        {
            return true;
        }
        return false;
    }

    public override void EndMove()
    {
        // The move is counted on the item before the behaviour finishes it.
        Item.NbCompletedMoves++;

        MoveBehaviour.EndMove();
    }

    //REGION Accessors

    public MoveableHeroBehaviour MoveBehaviour { get { return _moveBehaviour; } }
    public CharacterBasePopVisualBehaviour PopBehaviour { get { return _popBehaviour; } }
}
