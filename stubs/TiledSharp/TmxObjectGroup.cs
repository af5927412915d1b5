// Replaces TiledSharp's TmxObjectGroup (see README): own code written from the callers in TmxController.cs.
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// An &lt;objectgroup&gt; layer: its name, visibility, place among the map's layers and its objects
    /// in document order.
    /// </summary>
    public class TmxObjectGroup : ITmxElement
    {
        public string Name { get; private set; }
        public bool Visible { get; private set; }
        public int LayerOrder { get; private set; }
        public Collection<TmxObject> Objects { get; private set; }

        public TmxObjectGroup(XElement xObjectGroup, int layerOrder)
        {
            Name = (string)xObjectGroup.Attribute("name");
            Visible = (bool?)xObjectGroup.Attribute("visible") ?? true;
            LayerOrder = layerOrder;

            Objects = new Collection<TmxObject>();
            foreach (XElement xObject in xObjectGroup.Elements("object"))
            {
                Objects.Add(new TmxObject(xObject));
            }
        }
    }
}
