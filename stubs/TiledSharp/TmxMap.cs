// Replaces TiledSharp's TmxMap (see README): own code written from the callers in TmxController.cs and TmxLayer.cs.
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// A Tiled map read from its XML: size in tiles, tile size in pixels, properties, embedded
    /// tilesets, tile layers and object groups, each in document order.
    /// </summary>
    public class TmxMap
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public PropertyDict Properties { get; private set; }
        public Collection<TmxTileset> Tilesets { get; private set; }
        public TmxList<TmxLayer> Layers { get; private set; }
        public TmxList<TmxObjectGroup> ObjectGroups { get; private set; }

        public TmxMap(XDocument doc, string tmxDir)
        {
            XElement xMap = doc.Element("map");
            Width = (int)xMap.Attribute("width");
            Height = (int)xMap.Attribute("height");
            TileWidth = (int)xMap.Attribute("tilewidth");
            TileHeight = (int)xMap.Attribute("tileheight");
            Properties = new PropertyDict(xMap.Element("properties"));

            Tilesets = new Collection<TmxTileset>();
            foreach (XElement xTileset in xMap.Elements("tileset"))
            {
                Tilesets.Add(new TmxTileset(xTileset, tmxDir));
            }

            // Layers and object groups share one order, counted in document order.
            Layers = new TmxList<TmxLayer>();
            ObjectGroups = new TmxList<TmxObjectGroup>();
            int layerOrder = 0;
            foreach (XElement xElement in xMap.Elements())
            {
                if (xElement.Name == "layer")
                    Layers.Add(new TmxLayer(xElement, layerOrder++, Width, Height));
                else if (xElement.Name == "objectgroup")
                    ObjectGroups.Add(new TmxObjectGroup(xElement, layerOrder++));
            }
        }
    }
}
