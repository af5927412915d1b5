// Stand-in for Unity's YieldInstruction (see README): base of what a coroutine can wait on; subclasses keep it waiting through KeepWaiting.
namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>Engine hook (not Unity's): a coroutine yielding this is resumed once it turns false (checked every frame).</summary>
        protected internal virtual bool KeepWaiting => false;
    }
}
