// Replaces TiledSharp's TmxLayerTile (see README): own code written from the callers in TmxController.cs and TmxLayer.cs.
namespace TiledSharp
{
    /// <summary>
    /// One cell of a tile layer (or the tile of a tile object): the gid without its flip bits, the
    /// cell and the three flips Tiled stores in the gid's top bits.
    /// </summary>
    public class TmxLayerTile
    {
        private const uint FlippedHorizontallyFlag = 0x80000000;
        private const uint FlippedVerticallyFlag = 0x40000000;
        private const uint FlippedDiagonallyFlag = 0x20000000;

        public int Gid { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public bool HorizontalFlip { get; private set; }
        public bool VerticalFlip { get; private set; }
        public bool DiagonalFlip { get; private set; }

        public TmxLayerTile(uint rawGid, int x, int y)
        {
            X = x;
            Y = y;
            HorizontalFlip = (rawGid & FlippedHorizontallyFlag) != 0;
            VerticalFlip = (rawGid & FlippedVerticallyFlag) != 0;
            DiagonalFlip = (rawGid & FlippedDiagonallyFlag) != 0;
            Gid = (int)(rawGid & ~(FlippedHorizontallyFlag | FlippedVerticallyFlag | FlippedDiagonallyFlag));
        }
    }
}
