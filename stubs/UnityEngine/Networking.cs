// Stand-in for the Unity engine's web requests: WWWForm (a form-url-encoded body) and
// UnityEngine.Networking.UnityWebRequest over HttpClient. The request runs on a background task;
// its result lands on the main thread at the start of the next frame (EngineHost), where the
// request's fields are set and its AsyncOperation completes, as Unity hands results to scripts.
// A refused connection or a timeout (10 s unless `timeout` says otherwise) is a network error; an
// HTTP status of 400 or more is an HTTP error.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWWForm gathers fields into the URL-encoded body that Post puts in an UploadHandlerRaw.
    /// SendWebRequest refuses a second send, builds the message and runs it on a background task.
    /// The task's outcome reaches the request only through the callback passed to
    /// EngineHost.OperationFinished, so result reads InProgress until that callback has set the
    /// status fields and filled the download handler.
    /// </summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        /// <summary>
        /// The encoding argument is ignored and data always encodes the value as UTF-8, while
        /// Unity's WWWForm encodes it with the given encoding.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        /// <summary>The body: name=value pairs joined by '&amp;', each part URL-encoded.</summary>
        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(kv.Key)).Append('=').Append(WebUtility.UrlEncode(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received;

        public byte[] data { get { return received; } }
        public string text { get { return received == null ? null : Encoding.UTF8.GetString(received); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds; 0 means the default of 10 s.</summary>
        public int timeout { get; set; }

        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>
        /// This never gives DataProcessingError, which Unity reports when the download handler
        /// fails.
        /// </summary>
        public Result result
        {
            get
            {
                if (!isDone) return Result.InProgress;
                if (isNetworkError) return Result.ConnectionError;
                if (isHttpError) return Result.ProtocolError;
                return Result.Success;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        /// <summary>Posts a string as a form-url-encoded body (Unity escapes it first).</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""));
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> kv in formFields) form.AddField(kv.Key, kv.Value);
            return Post(uri, form);
        }

        /// <summary>Starts the request; the operation completes on the main thread when the reply is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            // A timeout of 0 means 10 seconds here, while in Unity 0 means no timeout is applied.
            cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 10));
            HttpRequestMessage message = BuildMessage();
            EngineHost.OperationStarted();
            Task.Run(() => Run(message, cancel.Token));
            return operation;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public void Dispose()
        {
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }

        HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage m = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                m.Content = new ByteArrayContent(uploadHandler.data);
                string type = uploadHandler.contentType ?? "application/octet-stream";
                m.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            return m;
        }

        async Task Run(HttpRequestMessage message, CancellationToken token)
        {
            long code = 0;
            byte[] body = null;
            string err = null;
            bool netError = false;
            try
            {
                using (HttpResponseMessage resp = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    code = (long)resp.StatusCode;
                    body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    if (code >= 400) err = "HTTP/1.1 " + code + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                netError = true;
                err = "Request timeout";
            }
            catch (HttpRequestException ex)
            {
                netError = true;
                err = "Cannot connect to destination host: " + (ex.InnerException != null ? ex.InnerException.Message : ex.Message);
            }
            catch (Exception ex)
            {
                netError = true;
                err = ex.Message;
            }
            EngineHost.OperationFinished(() =>
            {
                responseCode = netError ? 0 : code;
                isNetworkError = netError;
                isHttpError = !netError && code >= 400;
                error = err;
                if (downloadHandler != null)
                {
                    downloadHandler.received = body ?? new byte[0];
                    downloadHandler.isDone = true;
                }
                isDone = true;
                operation.Complete();
            });
        }
    }
}
