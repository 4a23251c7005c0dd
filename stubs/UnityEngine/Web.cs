// Stand-in for Unity's web requests (UnityWebRequest, WWW, WWWForm): they send real HTTP through
// .NET's HttpClient, so the standard http_proxy setting applies.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class WebClient
    {
        /// <summary>
        /// Every request gives up after ten seconds in this stub, while Unity's web requests have
        /// no timeout unless one is set.
        /// </summary>
        internal static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };

        internal static Task<HttpResponseMessage> Send(HttpMethod method, string url, HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };
            return client.SendAsync(request);
        }

        internal static Dictionary<string, string> Headers(HttpResponseMessage r)
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in r.Headers) headers[h.Key] = string.Join(", ", h.Value);
            foreach (var h in r.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
            if (r.Headers.Date.HasValue) headers["Date"] = r.Headers.Date.Value.UtcDateTime.ToString("r");
            return headers;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
    }

    /// <summary>Starts at once and is done when the answer has come; until then error is null and
    /// the headers are empty.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly Task<HttpResponseMessage> task;
        string body;

        public WWW(string url) { task = WebClient.Send(HttpMethod.Get, url); }
        public WWW(string url, WWWForm form) { task = WebClient.Send(HttpMethod.Post, url, form.Content()); }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !task.IsCompleted; } }

        public string error
        {
            get
            {
                if (!task.IsCompleted) return null;
                if (task.IsFaulted || task.IsCanceled) return task.Exception?.GetBaseException().Message ?? "Request timeout";
                return task.Result.IsSuccessStatusCode ? null : (int)task.Result.StatusCode + " " + task.Result.ReasonPhrase;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return task.IsCompletedSuccessfully ? WebClient.Headers(task.Result) : new Dictionary<string, string>(); }
        }

        public string text
        {
            get
            {
                if (body == null && task.IsCompletedSuccessfully) body = task.Result.Content.ReadAsStringAsync().Result;
                return body ?? "";
            }
        }

        public void Dispose() { if (task.IsCompletedSuccessfully) task.Result.Dispose(); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        public byte[] bytes { get { return data; } }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone { get { return task.IsCompleted; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method = "GET";
        public DownloadHandler downloadHandler;
        Dictionary<string, string> headers;
        Task<HttpResponseMessage> task;

        public UnityWebRequest(string url) { this.url = url; }

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }
        public bool isError { get { return error != null; } }

        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = WebClient.Send(new HttpMethod(method), url);
            return new UnityWebRequestAsyncOperation { task = task.ContinueWith(Finish) };
        }

        void Finish(Task<HttpResponseMessage> t)
        {
            if (t.IsFaulted || t.IsCanceled) { error = t.Exception?.GetBaseException().Message ?? "Request timeout"; return; }
            responseCode = (int)t.Result.StatusCode;
            headers = WebClient.Headers(t.Result);
            if (downloadHandler != null) downloadHandler.data = t.Result.Content.ReadAsByteArrayAsync().Result;
            if (!t.Result.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + t.Result.ReasonPhrase;
        }

        public string GetResponseHeader(string name)
        {
            return headers != null && headers.TryGetValue(name, out var v) ? v : null;
        }

        /// <summary>
        /// Does nothing in this stub, where Unity releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
