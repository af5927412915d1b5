// Replaces TiledSharp's TmxBase64Data (see README): own code written from the callers in TmxLayer.cs.
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// The bytes of a base64 &lt;data&gt; element, decompressed when it says gzip or zlib.
    /// </summary>
    public class TmxBase64Data
    {
        public Stream Data { get; private set; }

        public TmxBase64Data(XElement xData)
        {
            Stream raw = new MemoryStream(Convert.FromBase64String(xData.Value));
            string compression = (string)xData.Attribute("compression");

            if (compression == "gzip")
                Data = new GZipStream(raw, CompressionMode.Decompress);
            else if (compression == "zlib")
                Data = new ZLibStream(raw, CompressionMode.Decompress);
            else
                Data = raw;
        }
    }
}
