// Stand-in for Unity's CustomYieldInstruction (see README): a wait that lasts while keepWaiting is true.
namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
