// Replaces TiledSharp's TmxImage (see README): own code written from the callers in TmxController.cs.
using System.IO;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// An &lt;image&gt; of a tileset or of one of its tiles. A tileset without an image (a collection
    /// of images) gets one whose Source is null.
    /// </summary>
    public class TmxImage
    {
        public string Source { get; private set; }
        public int? Width { get; private set; }
        public int? Height { get; private set; }

        public TmxImage(XElement xImage, string tmxDir)
        {
            if (xImage == null)
                return;

            Source = Path.Combine(tmxDir, (string)xImage.Attribute("source"));
            Width = (int?)xImage.Attribute("width");
            Height = (int?)xImage.Attribute("height");
        }
    }
}
