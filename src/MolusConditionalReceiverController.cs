using UnityEngine;

/// <summary>
/// Per-item hook deciding whether a molus effect may be applied; the base version accepts every
/// molus.
/// </summary>
public class MolusConditionalReceiverController : MonoBehaviour
{
    //Values that should be used if calling Character.LoadMolusEffectReceiverValue
    public bool CanReceiveMolusByDefault = true;

    //Called when a character tries to catch a molus that has his Pop animation finished
    public virtual bool CanApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
        return true;
    }

    //Called after a failed attempt to make an active molus effect
    public virtual void FallBackCannotApplyMolusEffectOfMolus(MolusBaseBehaviour molus)
    {
    }
}
