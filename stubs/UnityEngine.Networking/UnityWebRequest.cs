// Web stand-in (UnityEngine.Networking): UnityWebRequest, sent for real on a background thread and finished on the frame loop.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using PlatformStandIn;

namespace UnityEngine.Networking
{
    /// <summary>
    /// An HTTP request. SendWebRequest starts it on a background thread (WebCall); on a later frame
    /// of the engine loop, once the answer is in, the request and its operation become done.
    /// A host that is neither loopback nor mapped by WebHostMap gives a network error.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        WebCall _call;
        UnityWebRequestAsyncOperation _operation;
        WebResult _result;
        bool _disposed;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; } = "GET";

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>Seconds before the request fails with "Request timeout"; 0 waits for ever.</summary>
        public int timeout { get; set; }

        /// <summary>
        /// This stub stores the flag but never uses it, so no body is sent chunked. In Unity,
        /// setting it true sends the body with chunked transfer encoding.
        /// </summary>
        public bool chunkedTransfer { get; set; }

        /// <summary>
        /// This stub keeps the value but ignores it and never sends an "Expect: 100-continue"
        /// header. In Unity, the default of true adds that header to the outgoing request.
        /// </summary>
        public bool useHttpContinue { get; set; } = true;

        public bool isDone { get { return _result != null; } }

        public bool isNetworkError { get { var r = _result; return r != null && r.NetworkError != null; } }

        public bool isHttpError { get { var r = _result; return r != null && r.NetworkError == null && r.StatusCode >= 400; } }

        /// <summary>-1 until an answer came; 0 after a network error.</summary>
        public long responseCode { get { var r = _result; return r == null ? -1 : r.StatusCode; } }

        /// <summary>Null on success; the network error, or the status line of an HTTP error.</summary>
        public string error
        {
            get
            {
                var r = _result;
                if (r == null)
                    return null;
                if (r.NetworkError != null)
                    return r.NetworkError;
                return r.StatusCode >= 400 ? r.StatusLine : null;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, "DELETE");
        }

        /// <summary>Sends the text form-encoded, as the engine does.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? string.Empty, Encoding.UTF8)));
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = upload };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            byte[] data = formData.data;
            if (data.Length > 0)
                request.uploadHandler = new UploadHandlerRaw(data) { contentType = formData.headers["Content-Type"] };
            return request;
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(uri, "PUT")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? string.Empty))
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            if (_call != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be modified");
            _headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_disposed)
                throw new ObjectDisposedException("UnityWebRequest");
            if (_call != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent");

            var call = new WebCall { Method = method, Url = url, TimeoutSeconds = timeout };
            call.Headers.AddRange(_headers);
            if (uploadHandler != null)
            {
                call.Body = uploadHandler.data;
                call.ContentType = uploadHandler.contentType;
            }
            _call = call;
            _operation = new UnityWebRequestAsyncOperation(this);
            var download = downloadHandler;
            int sentFrame = Time.frameCount;
            WebResult arrived = null;
            call.Start(result => Volatile.Write(ref arrived, result));
            FrameRunner.EveryFrame(() =>
            {
                var result = Volatile.Read(ref arrived);
                if (result == null || Time.frameCount <= sentFrame)
                    return _result == null;
                Finish(result, download);
                return false;
            }, call.Abort);
            return _operation;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Abort()
        {
            if (_disposed || _call == null || _result != null)
                return;
            _call.Abort();
            Finish(new WebResult { NetworkError = WebCall.Aborted }, null);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            Abort();
            _disposed = true;
            if (downloadHandler != null)
                downloadHandler.Dispose();
            if (uploadHandler != null)
                uploadHandler.Dispose();
        }

        void Finish(WebResult result, DownloadHandler download)
        {
            if (_result != null)
                return;
            if (download != null && result.NetworkError == null)
                download.Receive(result.Body);
            _result = result;
            _operation.Complete();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture(!nonReadable) };
        }
    }
}
