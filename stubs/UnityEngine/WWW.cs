// Stand-in for Unity's WWW (see README): reads the local file its URL names at once; error is set when it cannot; Dispose lets go of what it read.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] _bytes;

        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
            try
            {
                _bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text => _bytes == null ? "" : Encoding.UTF8.GetString(_bytes);

        public string error { get; }

        public override bool keepWaiting => false;

        public void Dispose()
        {
            _bytes = null;
        }
    }
}
