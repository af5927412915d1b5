// Replaces TiledSharp's named element list (see README): own code written from the callers in TmxController.cs.
using System.Collections.ObjectModel;
using System.Linq;

namespace TiledSharp
{
    /// <summary>
    /// Elements of a map in document order, also found by name.
    /// </summary>
    public class TmxList<T> : Collection<T> where T : class, ITmxElement
    {
        /// <summary>
        /// The first element of that name, or null when there is none.
        /// </summary>
        public T this[string name]
        {
            get { return this.FirstOrDefault(e => e.Name == name); }
        }

        public bool Contains(string name)
        {
            return this.Any(e => e.Name == name);
        }
    }
}
