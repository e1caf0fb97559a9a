// Stand-in for the Unity engine (UnityEngine.WWW): reads file:// URLs; any other URL fails as on a device without network.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        Texture2D tex;

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) { error = e.Message; }
            }
            else error = "Could not resolve host: no network";
            if (bytes == null) bytes = new byte[0];
        }

        byte[] bytes;

        /// <summary>
        /// Always true, because the constructor reads the file or sets the error at once, whereas
        /// Unity's WWW finishes on a later frame.
        /// </summary>
        public bool isDone { get { return true; } }
        public string error { get; private set; }

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public void Dispose() { }
    }
}
