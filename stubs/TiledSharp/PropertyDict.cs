// Replaces TiledSharp's PropertyDict (see README): own code written from the callers in TmxController.cs and TmxLayer.cs.
using System.Collections.Generic;
using System.Xml.Linq;

namespace TiledSharp
{
    /// <summary>
    /// Custom properties of a map element: each &lt;property name value&gt; of its &lt;properties&gt; element.
    /// </summary>
    public class PropertyDict : Dictionary<string, string>
    {
        /// <summary>
        /// Reads the properties; a null element (no &lt;properties&gt;) gives an empty dictionary.
        /// </summary>
        public PropertyDict(XElement xProperties)
        {
            if (xProperties == null)
                return;

            foreach (XElement xProperty in xProperties.Elements("property"))
            {
                Add((string)xProperty.Attribute("name"), (string)xProperty.Attribute("value"));
            }
        }
    }
}
