// Stand-in for Unity's WWW (see README): reads the local file its URL names at once; error is set when it cannot.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }

        public byte[] bytes { get; }

        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        public string error { get; }

        public bool isDone => true;

        public override bool keepWaiting => false;
    }
}
