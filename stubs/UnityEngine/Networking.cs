// Stand-in for the Unity engine: UnityWebRequest and WWW over mapped local folders (no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.StandIn;

namespace UnityEngine.StandIn
{
    /// <summary>Web requests: mapped URL prefixes, file:// and jar:file:// read local files; work completes on the next frame.</summary>
    internal static class Web
    {
        static readonly List<(int frame, Action done)> s_pending = new List<(int, Action)>();
        public static void Later(Action done) => s_pending.Add((Time.frameCount, done));
        public static void Clear() => s_pending.Clear();
        public static void Process()
        {
            var due = s_pending.Where(p => p.frame < Time.frameCount).ToList();
            s_pending.RemoveAll(p => p.frame < Time.frameCount);
            foreach (var p in due)
                try { p.done(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Fetches a URL: (bytes, null, 200) or (null, error, code).</summary>
        public static (byte[] data, string error, long code) Fetch(string url)
        {
            url = (url ?? "").Trim();
            int q = url.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) url = url.Substring(0, q);
            string path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = url.Substring(7);
            else if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)) path = url.Substring(11);
            else
                foreach (var m in Engine.Settings.urlMap.OrderByDescending(m => m.Key.Length))
                    if (url.StartsWith(m.Key, StringComparison.OrdinalIgnoreCase)) { path = m.Value + "/" + url.Substring(m.Key.Length); break; }
            // Without a file or jar prefix or a mapped URL prefix, this stub fails at once with
            // code 0 and a ConnectionError result, unlike Unity, which sends the request over the
            // network.
            if (path == null) return (null, "Cannot resolve destination host", 0);
            path = Uri.UnescapeDataString(path);
            while (path.Contains("//")) path = path.Replace("//", "/");
            if (!File.Exists(path)) return (null, "HTTP/1.1 404 Not Found", 404);
            return (File.ReadAllBytes(path), null, 200);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string text => m_data == null ? null : Encoding.UTF8.GetString(m_data);
        public bool isDone { get; internal set; }
        internal virtual void Received(byte[] d) { m_data = d; isDone = true; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored in this stub; in Unity it decides whether the downloaded
        /// texture keeps a CPU-side copy of its pixels.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        internal override void Received(byte[] d)
        {
            base.Received(d);
            texture = new Texture2D(2, 2);
            texture.LoadImage(d);
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        UnityWebRequestAsyncOperation m_op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method = kHttpVerbGET) { this.url = url; this.method = method; }
        /// <summary>
        /// The upload handler is dropped in this stub, so no request body is ever sent; in Unity
        /// its data goes out with the request.
        /// </summary>
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, object uploadHandler) : this(url, method) { this.downloadHandler = downloadHandler; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public Uri uri { get => Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var u) ? u : null; set => url = value?.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; } = -1;

        /// <summary>Starts the request; it completes at the start of the next frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be called again");
            m_op = new UnityWebRequestAsyncOperation { webRequest = this };
            Web.Later(Finish);
            return m_op;
        }
        void Finish()
        {
            var (data, err, code) = Web.Fetch(url);
            responseCode = code;
            error = err;
            result = err == null ? Result.Success : code >= 400 ? Result.ProtocolError : Result.ConnectionError;
            if (err == null) downloadHandler?.Received(data);
            else if (code >= 400) downloadHandler?.Received(Encoding.UTF8.GetBytes("404 Not Found"));
            isDone = true;
            m_op.Complete();
        }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
        /// <summary>
        /// nonReadable is ignored in this stub; Unity uses it to decide whether the texture stays
        /// readable from script.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }
}

namespace UnityEngine
{
    /// <summary>The old WWW API on the same local fetch; done on the next frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_bytes;
        public WWW(string url) { this.url = url; Web.Later(Finish); }
        void Finish()
        {
            var (data, err, _) = Web.Fetch(url);
            m_bytes = data; error = err; isDone = true;
        }
        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes => m_bytes ?? new byte[0];
        public string text => m_bytes == null ? "" : Encoding.UTF8.GetString(m_bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); if (m_bytes != null) t.LoadImage(m_bytes); return t; } }
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}
