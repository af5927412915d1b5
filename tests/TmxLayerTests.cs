/*
 * Builds TMX layer XML from the same four raw gids in every data form the reader takes: csv,
 * base64 raw, base64 with gzip or zlib, and plain tile elements. Each time it checks that TmxLayer
 * gives the same name, order, gids, cell positions, flip flags and properties. An unknown encoding
 * must throw with a fixed message.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using TiledSharp;
using Xunit;

public class TmxLayerTests
{
    // A 2x2 layer: an empty cell, a plain tile and one tile per flip bit (horizontal, vertical, diagonal together with horizontal).
    private static readonly uint[] RawGids = { 0, 7, 0x80000003, 0x40000000 | 0x20000000 | 0x80000000 | 12 };

    [Theory]
    [InlineData("csv", null)]
    [InlineData("base64", null)]
    [InlineData("base64", "gzip")]
    [InlineData("base64", "zlib")]
    [InlineData(null, null)]
    public void DecodesEveryEncodingIntoGidsCellsAndFlips(string encoding, string compression)
    {
        // The 3 comes back as LayerOrder, and the 2x2 size lays the four gids out row by row, so
        // index i lands at X = i % 2 and Y = i / 2.
        TmxLayer layer = new TmxLayer(BuildLayer(encoding, compression), 3, 2, 2);

        Assert.Equal("01_Water", layer.Name);
        Assert.Equal(3, layer.LayerOrder);
        // The top three bits are flip flags and are stripped from the gid: 0x80000003 gives gid 3
        // with only the horizontal flip, and the last value gives 12 with all three flips.
        Assert.Equal(new[] { 0, 7, 3, 12 }, layer.Tiles.Select(t => t.Gid));
        Assert.Equal(new[] { 0, 1, 0, 1 }, layer.Tiles.Select(t => t.X));
        Assert.Equal(new[] { 0, 0, 1, 1 }, layer.Tiles.Select(t => t.Y));
        Assert.Equal(new[] { false, false, true, true }, layer.Tiles.Select(t => t.HorizontalFlip));
        Assert.Equal(new[] { false, false, false, true }, layer.Tiles.Select(t => t.VerticalFlip));
        Assert.Equal(new[] { false, false, false, true }, layer.Tiles.Select(t => t.DiagonalFlip));
        Assert.Equal("b", layer.Properties["a"]);
    }

    [Fact]
    public void RejectsAnUnknownEncoding()
    {
        // "xml" is neither csv nor base64, so BuildLayer writes tile elements but keeps the
        // encoding attribute, which the layer must reject.
        Exception e = Assert.Throws<Exception>(() => new TmxLayer(BuildLayer("xml", null), 0, 2, 2));
        Assert.Equal("TmxLayer: Unknown encoding.", e.Message);
    }

    private static XElement BuildLayer(string encoding, string compression)
    {
        XElement data = new XElement("data");
        if (encoding != null)
            data.SetAttributeValue("encoding", encoding);
        if (compression != null)
            data.SetAttributeValue("compression", compression);

        if (encoding == "csv")
        {
            // Two rows of two, with a comma after the first row and line breaks around them as in
            // a file; values with the top bits set are written as plain unsigned numbers.
            data.Value = "\n" + string.Join(",", RawGids.Take(2)) + ",\n" + string.Join(",", RawGids.Skip(2)) + "\n";
        }
        else if (encoding == "base64")
        {
            MemoryStream packed = new MemoryStream();
            // Both compressors leave packed open, so disposing them writes the rest of the
            // compressed stream while packed can still be read below.
            Stream writer = compression == "gzip" ? new GZipStream(packed, CompressionLevel.Optimal, true)
                : compression == "zlib" ? new ZLibStream(packed, CompressionLevel.Optimal, true)
                : packed;
            // Writes each gid as four bytes in the machine's byte order; the format expects
            // little-endian.
            foreach (uint gid in RawGids)
                writer.Write(BitConverter.GetBytes(gid));
            if (writer != packed)
                writer.Dispose();
            // The base64 text is wrapped in a line break and spaces, so decoding must skip
            // surrounding whitespace.
            data.Value = "\n   " + Convert.ToBase64String(packed.ToArray()) + "\n";
        }
        else
        {
            // With no encoding, one tile element is written per gid, with the value in a gid
            // attribute.
            foreach (uint gid in RawGids)
                data.Add(new XElement("tile", new XAttribute("gid", gid)));
        }

        // Adds one property, a = b, which the decoding test reads back.
        return new XElement("layer", new XAttribute("name", "01_Water"), data,
            new XElement("properties", new XElement("property", new XAttribute("name", "a"), new XAttribute("value", "b"))));
    }
}
