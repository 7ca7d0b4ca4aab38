// Stands in for the engine's WWW download, TextAsset and the Android Java bridge.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text ?? ""; }
        public override string ToString() => text;
    }

    // GET (or POST with a form) over HttpClient, which honours http_proxy; file:// reads from disk.
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task<(byte[] body, string error)> m_task;
        public WWW(string url)
        {
            m_task = Fetch(url);
        }

        static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                var u = new Uri(url.StartsWith("file:////") ? "file:///" + url.Substring(9) : url); // file:////abs/path as the engine reads it
                if (u.IsFile) return (await File.ReadAllBytesAsync(u.LocalPath).ConfigureAwait(false), null);
                using var r = await s_client.GetAsync(u).ConfigureAwait(false);
                byte[] b = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
            }
            catch (Exception e) { return (new byte[0], e.InnerException?.Message ?? e.Message); }
        }

        public bool isDone => m_task.IsCompleted;
        /// <summary>
        /// Jumps from 0 to 1 on completion, whereas the engine's WWW reports fractional download
        /// progress.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public byte[] bytes => isDone ? m_task.Result.body : new byte[0];
        public string text => isDone ? Encoding.UTF8.GetString(m_task.Result.body) : "";
        public string error => isDone ? m_task.Result.error : null;
        /// <summary>
        /// Gives a blank 1×1 texture, not the image decoded from the downloaded bytes as the engine
        /// does.
        /// </summary>
        public Texture2D textureNonReadable => isDone ? new Texture2D(1, 1) : null;
        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject " + className + ": no Java VM on this platform");
        public T Call<T>(string methodName, params object[] args) => throw new Exception("no Java VM on this platform");
        public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("no Java VM on this platform");
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
