// Stand-in for UnityEngine.WWW: a real HTTP request (GET, or POST with body and headers) run by HttpClient on a background task.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient web = new HttpClient();
        static readonly HttpClient local = new HttpClient(new SocketsHttpHandler { UseProxy = false });
        static readonly List<Task> tasks = new List<Task>();
        static int pending;

        readonly string mUrl;
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        volatile bool done;
        string mError;
        byte[] mBytes;
        Dictionary<string, string> mHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
        public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDict(headers)) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            mUrl = url;
            Interlocked.Increment(ref pending);
            Task t = Task.Run(() => Run(url, postData, headers));
            lock (tasks) { tasks.RemoveAll(x => x.IsCompleted); tasks.Add(t); }
        }

        static Dictionary<string, string> ToDict(Hashtable h)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (h != null) foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value?.ToString();
            return d;
        }

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (req.Headers.TryAddWithoutValidation(h.Key, h.Value) || req.Content == null) continue;
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage resp = await (uri.IsLoopback ? local : web).SendAsync(req, cts.Token))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    Dictionary<string, string> hs = new Dictionary<string, string>();
                    hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    mHeaders = hs;
                    mBytes = body;
                    if (!resp.IsSuccessStatusCode) mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mBytes = new byte[0];
                mError = e is OperationCanceledException ? "Request aborted" : e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref pending);
            }
        }

        internal static int PendingCount { get { return Volatile.Read(ref pending); } }

        internal static void WaitPending(TimeSpan timeout)
        {
            Task[] a;
            lock (tasks) { tasks.RemoveAll(t => t.IsCompleted); a = tasks.ToArray(); }
            if (a.Length > 0) Task.WaitAll(a, timeout);
        }

        public string url { get { return mUrl; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the request ends, and uploadProgress below does
        /// the same; Unity's WWW reports fractional progress while the transfer runs.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? mError : null; } }
        public byte[] bytes { get { return done ? mBytes : null; } }
        public int bytesDownloaded { get { return done && mBytes != null ? mBytes.Length : 0; } }
        public string text
        {
            get
            {
                if (!done || mBytes == null) return null;
                int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return done ? mHeaders : new Dictionary<string, string>(); } }
        /// <summary>
        /// Always a new blank 2x2 texture, whatever was downloaded and even before the request
        /// ends; Unity's WWW builds the texture from the downloaded image data.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public void Dispose() { if (!done) cts.Cancel(); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }
}
