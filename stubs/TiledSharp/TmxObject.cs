// Replaces TiledSharp's TmxObject (see README): own code written from the callers in TmxController.cs.
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// An &lt;object&gt; of an object group: its position and size in pixels, its rotation in degrees,
    /// the tile it shows (gid objects only, else null) and its properties.
    /// </summary>
    public class TmxObject
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double Rotation { get; private set; }
        public TmxLayerTile Tile { get; private set; }
        public PropertyDict Properties { get; private set; }

        public TmxObject(XElement xObject)
        {
            X = (double)xObject.Attribute("x");
            Y = (double)xObject.Attribute("y");
            Width = (double?)xObject.Attribute("width") ?? 0;
            Height = (double?)xObject.Attribute("height") ?? 0;
            Rotation = (double?)xObject.Attribute("rotation") ?? 0;

            // A tile object is not on the layer grid, so its tile keeps the cell (0,0).
            uint? rawGid = (uint?)xObject.Attribute("gid");
            if (rawGid != null)
                Tile = new TmxLayerTile(rawGid.Value, 0, 0);

            Properties = new PropertyDict(xObject.Element("properties"));
        }
    }
}
