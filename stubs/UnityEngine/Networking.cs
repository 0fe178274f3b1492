// Stand-in for the engine's web requests (UnityEngine.Networking.UnityWebRequest and handlers, UnityEngine.WWW, WWWForm): real requests,
// file:// reads the file, http(s) goes through HttpClient on a background task; the frame loop sees the completion.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    // One request and its outcome; shared by UnityWebRequest and WWW. While an http answer is out, a look at it (Finished) waits up
    // to a frame's time, so that timeouts counted in frames match real time; else the frame loop sees the completion.
    internal class WebFetch
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        Task running;
        Action onDone;
        bool finished, reading;
        public byte[] data;
        public string error;

        public void Start(string method, string url, byte[] body, IDictionary<string, string> headers, Action done)
        {
            onDone = done;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) Fail("Cannot resolve destination host");
            else if (uri.IsFile)
            {
                try { data = File.ReadAllBytes(uri.LocalPath); }
                catch (Exception e) { Fail("Cannot connect to destination host: " + e.Message); }
                // As the engine's, a request is not done in the frame it is made: the next frame sees the read.
                reading = true;
                EngineHost.RunOnMainThread(() => { reading = false; Finished(); });
                return;
            }
            else
            {
                if (uri.Host == "127.0.0.1" && uri.Port == 8080) uri = new UriBuilder(uri) { Port = StandInSettings.BackendPort }.Uri;
                running = Task.Run(() => Send(method, uri, body, headers));
                running.ContinueWith(t => EngineHost.RunOnMainThread(() => Finished()));
                return;
            }
            Finished();
        }

        async Task Send(string method, Uri uri, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null) message.Content = new ByteArrayContent(body);
                foreach (var h in headers ?? new Dictionary<string, string>())
                {
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using (var response = await client.SendAsync(message))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if ((int)response.StatusCode >= 400) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { Fail("Cannot connect to destination host: " + e.Message); }
        }

        // On the frame loop's thread: true once the answer is in; the completion runs once.
        public bool Finished()
        {
            if (!finished && !reading && (running == null || running.Wait(TimeSpan.FromSeconds(StandInSettings.FrameStep))))
            {
                finished = true;
                onDone();
            }
            return finished;
        }

        void Fail(string message)
        {
            error = message;
            data = new byte[0];
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public partial class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public sealed partial class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public partial class UploadHandler
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
    }

    public sealed partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public partial class UnityWebRequest
    {
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        WebFetch fetch;
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, "POST") { uploadHandler = upload, downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        /// <summary>
        /// Calling this again on the same request starts a second fetch and replaces the first;
        /// Unity's throws an InvalidOperationException when a request is sent twice.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            fetch = new WebFetch();
            var headers = new Dictionary<string, string>(requestHeaders);
            if (uploadHandler != null && uploadHandler.contentType != null && !headers.Keys.Any(k => k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)))
                headers["Content-Type"] = uploadHandler.contentType;
            var done = fetch;
            fetch.Start(method, url, uploadHandler == null ? null : uploadHandler.data, headers, () =>
            {
                if (downloadHandler != null) downloadHandler.bytes = done.data ?? new byte[0];
                operation.Complete();
            });
            return operation;
        }

        public bool isDone { get { return operation != null && fetch.Finished(); } }
        /// <summary>
        /// Progress here is 0 until the answer is in and then 1, with nothing in between; Unity's
        /// gives values in between as the body arrives.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? fetch.error : null; } }
    }
}

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
        }

    }

    // A GET without post data, else a POST; waits (as a yield instruction) until the answer is in.
    public partial class WWW : CustomYieldInstruction
    {
        readonly WebFetch fetch = new WebFetch();

        public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            fetch.Start(postData == null ? "GET" : "POST", url, postData, headers, () => { });
        }

        public bool isDone { get { return fetch.Finished(); } }
        /// <summary>
        /// As with downloadProgress, only 0 or 1 here, while Unity's reports the share received so
        /// far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? fetch.error : null; } }
        public byte[] bytes { get { return isDone ? fetch.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
    }
}
