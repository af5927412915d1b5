/*
 * Turn-limited effect placed on one character, the base for freeze, speed and size-change effects.
 * Setup stores the receiver and copies the duration from the molus's effect template, and Apply
 * resets the remaining-turn counter. CountDownFromRemainingTurns then runs once per turn end and
 * Withdraw ends the effect. Apply notes whether the receiver is in the middle of its own turn.
 * While that flag is set, the next count-down does not decrement, and the move-count and skip-turn
 * helpers hold back or flag their changes so the current turn is not affected. Start checks the
 * configured duration.
 */
using UnityEngine;

[DisallowMultipleComponent]
public abstract class AbstractMolusEffectBaseBehaviour : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    private CharacterBaseController _receiver;

    /// <summary>
    /// True if the effect just got applied during the receiver turn.
    /// If it is the case, the effect can not depopAfterXTurns on the turn.
    /// </summary>
    protected bool HasEffectJustAppliedWithinReceiverTurn { get; private set; }

    /// <summary>
    /// Subclasses reach the receiver only through this restricted interface; the concrete
    /// controller stays private to the base.
    /// </summary>
    protected IMolusEffectReceiverRestricted Receiver { get { return _receiver; } }

    [TooltipAttribute("Nb of turns effect will last, -1 for permanent")]
    public int LastForXTurns = 1;

    [HideInInspector]
    [SerializeField]
    private int _lastForXRemainingTurns;

    /// <summary>
    /// The setter raises OnLastForXTurnsChangedEvent on every assignment, so a decrement followed
    /// by the clamp to 0 fires twice.
    /// </summary>
    public int LastForXRemainingTurns
    {
        get { return _lastForXRemainingTurns; }
        private set
        {
            _lastForXRemainingTurns = value;
            RaiseOnLastForXTurnsChangedEvent(_lastForXRemainingTurns);
        }
    }

    /// <summary>
    /// -1 means no move-count change is waiting for the turn to end.
    /// </summary>
    private int _storeNbMovesPerTurnUntilTurnEnded = -1;

    /// <summary>
    /// One-shot flag: the next count-down skips its decrement and clears the flag.
    /// </summary>
    protected bool DoNotCountDownNextTurnFromRemainingTurns { private get; set; }

    public event System.EventHandler OnLastForXTurnsChangedEvent;
    private void RaiseOnLastForXTurnsChangedEvent(int lastForXTurns)
    {
        if (OnLastForXTurnsChangedEvent != null)
        {
            OnLastForXTurnsChangedEvent(this, new IntEventArgs(lastForXTurns));
        }
    }

    protected virtual void OnDestroy()
    {
        _receiver = null;
    }

    private void Start()
    {
        CheckRulesConsistency();
    }

    /// <summary>
    /// Valid values are 1 and above, or -1 for permanent; for example 0 or -2 throws when Start
    /// runs.
    /// </summary>
    protected virtual void CheckRulesConsistency()
    {
        if (LastForXTurns < 1 && LastForXTurns != -1)
        {
            throw new System.Exception("RULE CONSISTENCY VIOLATION : A MolusEffectBehaviour cannot last less than 1 turn (or use -1 for infinite). Incriminated :" + this.gameObject.name);
        }
    }

    /// <summary>
    /// Subclasses call this base version first, then cast the same template to their own type to
    /// copy their extra settings.
    /// </summary>
    protected virtual void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        LastForXTurns = molus.MolusEffectBehaviour.LastForXTurns;
    }

    /// <summary>
    /// Must run before Apply, because Apply and every later call use _receiver and the copied
    /// LastForXTurns.
    /// </summary>
    public virtual void Setup(CharacterBaseController receiver, MolusBaseBehaviour molus)
    {
        _receiver = receiver;
        SetupPropertiesFromMolus(molus);
    }

    public virtual void Apply(bool receiverIsMoving, GameView gameView)
    {
        HasEffectJustAppliedWithinReceiverTurn = receiverIsMoving;
        LastForXRemainingTurns = LastForXTurns;
    }

    public virtual void Withdraw()
    {
        _receiver.UpdateSkipXTurnsMolusEffectOffset(0);
    }

    /// <summary>
    /// Example with LastForXTurns 2 applied outside the receiver's turn: remaining goes 2, 1, 0. If
    /// it is applied during the receiver's turn, the first call only clears the flag, so it takes
    /// three calls. A remaining value of -1 never changes here.
    /// </summary>
    public virtual void CountDownFromRemainingTurns()
    {
        // A value deferred by UpdateReceiverNbMovesPerTurn is applied at this turn end, so it
        // takes effect from the next turn.
        if (_storeNbMovesPerTurnUntilTurnEnded != -1)
        {
            _receiver.UpdateNbMovesPerTurn(_storeNbMovesPerTurnUntilTurnEnded);
            _storeNbMovesPerTurnUntilTurnEnded = -1;
        }

        if (HasEffectJustAppliedWithinReceiverTurn)
        {
            HasEffectJustAppliedWithinReceiverTurn = false;
        }
        else if (LastForXRemainingTurns != -1)
        {
            if (DoNotCountDownNextTurnFromRemainingTurns)
            {
                DoNotCountDownNextTurnFromRemainingTurns = false;
            }
            else
            {
                LastForXRemainingTurns--;
            }

            // Clamps at 0 because decrementing 0 would give -1, which this class reads as
            // permanent.
            if (LastForXRemainingTurns <= 0)
            {
                LastForXRemainingTurns = 0;
            }
        }
    }

    /// <summary>
    /// While the apply-turn flag is set and nothing forces it, the value is stored and applied by
    /// the next count-down. After that count-down clears the flag, calls apply immediately.
    /// </summary>
    protected void UpdateReceiverNbMovesPerTurn(int nbMovesPerTurn, bool forceImmediateUpdateWithinTurn = false)
    {
        if (HasEffectJustAppliedWithinReceiverTurn == true && forceImmediateUpdateWithinTurn == false)
        {
            _storeNbMovesPerTurnUntilTurnEnded = nbMovesPerTurn;
        }
        else
        {
            _receiver.UpdateNbMovesPerTurn(nbMovesPerTurn);
        }
    }

    /// <summary>
    /// A positive count sets the receiver's skip offset, and -1 skips forever and makes this effect
    /// permanent. 0 or any other negative value throws.
    /// </summary>
    protected void UpdateReceiverSkipXTurns(int nbTurnsToSkip)
    {
        if (nbTurnsToSkip > 0)
        {
            if (HasEffectJustAppliedWithinReceiverTurn == true)
            {
                // Mirrors the effect's own flag, so the receiver does not count down its skip
                // offset at the end of the turn in which the effect landed.
                _receiver.DoNotCountDownNextTurnFromSkipXTurnsMolusOffset = true;
            }
            _receiver.UpdateSkipXTurnsMolusEffectOffset(nbTurnsToSkip);
        }
        else if (nbTurnsToSkip == -1)
        {
            _receiver.ForceSkipTurnsForever();
            // Sets -1 so CountDownFromRemainingTurns never decrements this effect.
            LastForXRemainingTurns = -1;
        }
        else
        {
            throw new System.Exception("RULE CONSISTENCY VIOLATION : a molus effect cannot set the receiver nbTurnsToSkip to 0 or a negative value");
        }
    }
}
