/// <summary>
/// What a mover does after a frontal crash: nothing (normal move), bounce back and wait, or bounce
/// back and be destroyed.
/// </summary>
public enum BounceBackTypeEnum
{
    None = 0,
    BounceBackAndWait,
    BounceBackAndGetDestroyed
}
