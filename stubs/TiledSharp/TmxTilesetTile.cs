// Replaces TiledSharp's TmxTilesetTile (see README): own code written from the callers in TmxController.cs.
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// A &lt;tile&gt; of a tileset: its local id, its own image and its properties.
    /// </summary>
    public class TmxTilesetTile
    {
        public int Id { get; private set; }
        public TmxImage Image { get; private set; }
        public PropertyDict Properties { get; private set; }

        public TmxTilesetTile(XElement xTile, string tmxDir)
        {
            Id = (int)xTile.Attribute("id");
            Image = new TmxImage(xTile.Element("image"), tmxDir);
            Properties = new PropertyDict(xTile.Element("properties"));
        }
    }
}
