// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through one shared HttpClient, applied on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly string url, method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task<(int code, string reason, Version version, byte[] body, Exception failure)> sending;
        bool applied, aborted;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        /// <summary>The form goes urlencoded in the body.</summary>
        public static UnityWebRequest Post(string url, WWWForm form)
        {
            var request = new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(form.data), downloadHandler = new DownloadHandlerBuffer() };
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }
        public Result result { get; private set; }
        /// <summary>Null on success; an HTTP error reads e.g. "HTTP/1.1 404 Not Found".</summary>
        public string error { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>Sends on the thread pool; the outcome lands in this request when a coroutine polls the operation.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Nothing stops a second call here: it sends the request again and replaces the
            // pending task, whereas Unity throws an InvalidOperationException for a request
            // already sent.
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            sending = Send(message, cancel.Token);
            Engine.TrackRequest(sending);
            return new UnityWebRequestAsyncOperation { done = Apply };
        }

        static async Task<(int, string, Version, byte[], Exception)> Send(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, token))
                    return ((int)response.StatusCode, response.ReasonPhrase, response.Version, await response.Content.ReadAsByteArrayAsync(token), null);
            }
            catch (Exception e) { return (0, null, null, null, e); }
        }

        bool Apply()
        {
            if (sending == null || !sending.IsCompleted) return false;
            if (applied) return true;
            applied = true;
            var (code, reason, version, body, failure) = sending.Result;
            if (failure != null)
            {
                result = Result.ConnectionError;
                error = aborted ? "Request aborted" : failure is OperationCanceledException ? "Request timeout" : failure.Message;
                return true;
            }
            error = downloadHandler?.Receive(body);
            result = code >= 400 ? Result.ProtocolError : error != null ? Result.DataProcessingError : Result.Success;
            if (code >= 400) error = $"HTTP/{version.Major}.{version.Minor} {code} {reason}";
            return true;
        }

        public void Abort()
        {
            aborted = true;
            cancel.Cancel();
        }

        public void Dispose()
        {
            if (sending != null && !sending.IsCompleted) Abort();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        byte[] received;
        public string text => received == null ? null : System.Text.Encoding.UTF8.GetString(received);

        /// <summary>Takes the body on the main thread; returns an error when it cannot be used.</summary>
        internal virtual string Receive(byte[] body)
        {
            received = body;
            return null;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D texture;

        /// <summary>
        /// The constructor is internal here, so game code gets this handler only through
        /// UnityWebRequestTexture.GetTexture, while Unity's DownloadHandlerTexture has public
        /// constructors.
        /// </summary>
        internal DownloadHandlerTexture() { }

        internal override string Receive(byte[] body)
        {
            base.Receive(body);
            texture = new Texture2D(2, 2);
            return texture.LoadImage(body) ? null : "Failed to decode the image";
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        /// <summary>The urlencoded body.</summary>
        public byte[] data => System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
