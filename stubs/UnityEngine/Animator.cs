// Stand-in for Unity's Animator (see README): no animation runs; it remembers the last trigger set.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        /// <summary>Stand-in only, not a Unity member: the last trigger name given to SetTrigger (null when none).</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }
    }
}
