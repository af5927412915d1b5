// Replaces TiledSharp's TmxTileset (see README): own code written from the callers in TmxController.cs.
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// A tileset embedded in the map: its first gid, name, tile size, image and listed tiles.
    /// </summary>
    public class TmxTileset
    {
        public int FirstGid { get; private set; }
        public string Name { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public TmxImage Image { get; private set; }
        public Collection<TmxTilesetTile> Tiles { get; private set; }

        public TmxTileset(XElement xTileset, string tmxDir)
        {
            FirstGid = (int)xTileset.Attribute("firstgid");
            Name = (string)xTileset.Attribute("name");
            TileWidth = (int)xTileset.Attribute("tilewidth");
            TileHeight = (int)xTileset.Attribute("tileheight");
            Image = new TmxImage(xTileset.Element("image"), tmxDir);

            Tiles = new Collection<TmxTilesetTile>();
            foreach (XElement xTile in xTileset.Elements("tile"))
            {
                Tiles.Add(new TmxTilesetTile(xTile, tmxDir));
            }
        }
    }
}
