// Stand-in for Unity's HideFlags (see README): only kept on the object; nothing is saved anyway.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
    }
}
