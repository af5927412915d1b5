/// <summary>
/// What an emitter does after emitting: nothing more, stop or loop right away, or wait for the
/// emitted object to leave the pool and then stop or loop.
/// </summary>
public enum EmitterLoopingModeEnum
{
    None,
    StopAfterEmission,
    LoopAfterEmission,
    StopAfterAnyDepop,
    LoopAfterAnyDepop,
    LoopAfterEmittedSelfDepopOnly
}
