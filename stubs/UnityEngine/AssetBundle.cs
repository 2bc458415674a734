// Stand-in for the Unity engine's asset bundles and WWW. A bundle here is a zip archive
// whose entry "name.png" is the sprite "name"; only its PNG header is read.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        string m_Path;

        public static AssetBundle LoadFromFile(string path)
        {
            // A missing file gives null here without the error that Unity logs.
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), m_Path = path } : null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            using (var zip = ZipFile.OpenRead(m_Path))
            {
                var entry = zip.GetEntry(name + ".png");
                if (entry == null)
                    return null;
                var header = new byte[24];
                using (var stream = entry.Open())
                    stream.ReadExactly(header, 0, header.Length);
                // IHDR: width and height, big-endian, at bytes 16 and 20
                float width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                float height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                var sprite = new Sprite { name = name, rect = new Rect(0, 0, width, height), pivot = new Vector2(width / 2, height / 2) };
                return sprite as T;
            }
        }
    }

    // Reads a file: or http: URL in the background; bytes and error hold once isDone
    public class WWW
    {
        public byte[] bytes;
        public string error;
        readonly Task m_Task;

        public bool isDone { get { return m_Task.IsCompleted; } }

        public WWW(string url)
        {
            m_Task = Task.Run(() =>
            {
                try
                {
                    var uri = new Uri(url);
                    bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : new HttpClient().GetByteArrayAsync(uri).Result;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }
    }
}
