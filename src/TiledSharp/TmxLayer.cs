/*
 * Builds one tile layer from a TMX layer XML element: name, opacity, visibility and offsets are
 * read with defaults, then the data element is decoded into a flat Tiles collection in row order,
 * each tile carrying its gid and x, y position. Base64, CSV and plain tile-element data are
 * supported; any other encoding throws.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.ObjectModel;

namespace TiledSharp
{
    public class TmxLayer : ITmxElement
    {
        public string Name { get; private set; }
        public int LayerOrder { get; private set; }
        public double Opacity { get; private set; }
        public bool Visible { get; private set; }
        public double? OffsetX { get; private set; }
        public double? OffsetY { get; private set; }
        public Collection<TmxLayerTile> Tiles { get; private set; }
        public PropertyDict Properties { get; private set; }
        
        public TmxLayer(XElement xLayer, int layerOrder, int width, int height)
        {
            LayerOrder = layerOrder;
            Name = (string)xLayer.Attribute("name");
            // Missing attributes default to opacity 1, visible true and offsets 0, so the nullable
            // offsets are never left null here.
            Opacity = (double?)xLayer.Attribute("opacity") ?? 1;
            Visible = (bool?)xLayer.Attribute("visible") ?? true;
            OffsetX = (double?)xLayer.Attribute("offsetx") ?? 0;
            OffsetY = (double?)xLayer.Attribute("offsety") ?? 0;

            // Decode the layer data
            var xData = xLayer.Element("data");
            var encoding = (string)xData.Attribute("encoding");

            Tiles = new Collection<TmxLayerTile>();

            if (encoding == "base64")
            {
                // Reads exactly width × height 32-bit gids row by row; BinaryReader is
                // little-endian, and a short stream throws EndOfStreamException.
                var data = new TmxBase64Data(xData);
                using (BinaryReader br = new BinaryReader(data.Data))
                {
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            Tiles.Add(new TmxLayerTile(br.ReadUInt32(), x, y));
                        }
                    }
                }
            }
            else if (encoding == "csv")
            {
                // Positions come from the running index: x = i % width, y = i / width, so with
                // width 10, entry 23 is (3,2). The tile count follows the number of entries, not
                // width × height, and an empty entry makes uint.Parse throw.
                var csv = xData.Value;
                var i = 0;
                foreach (var entry in csv.Split(new[] { ',' }))
                {
                    var cur = uint.Parse(entry.Trim());
                    var tile = new TmxLayerTile(cur, i % width, i / width);
                    Tiles.Add(tile);
                    i++;
                }
            }
            else if (encoding == null)
            {
                var i = 0;
                foreach (var xTile in xData.Elements("tile"))
                {
                    // The explicit uint conversion throws when a tile element has no gid
                    // attribute.
                    uint curTile = (uint)xTile.Attribute("gid");
                    var tile = new TmxLayerTile(curTile, i % width, i / width);
                    Tiles.Add(tile);
                    i++;
                }
            }
            else
            {
                throw new Exception("TmxLayer: Unknown encoding.");
            }
            Properties = new PropertyDict(xLayer.Element("properties"));
        }
    }
}
