// Web stand-in (UnityEngine.Networking): one real HTTP exchange over System.Net.HttpWebRequest, sent through the host map.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>What came back: a status and body, or a network error (then StatusCode is 0).</summary>
    internal sealed class WebResult
    {
        public long StatusCode;
        public string StatusLine;
        public byte[] Body = new byte[0];
        public string NetworkError;
    }

    /// <summary>
    /// One request. Run sends it on the calling thread; Start sends it on a background thread.
    /// Redirects are followed here (through the host map again), so none can leave the machine.
    /// While Application.internetReachability is NotReachable every request fails with a network error.
    /// </summary>
    internal sealed class WebCall
    {
        public const string Aborted = "Request aborted";
        /// <summary>
        /// This stub follows up to 8 redirects and hands back any further redirect response as the
        /// answer itself. Unity's UnityWebRequest follows up to its redirectLimit, which is 32 by
        /// default.
        /// </summary>
        const int MaxRedirects = 8;

        public string Method = "GET";
        public string Url;
        public readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body;
        public string ContentType;
        public int TimeoutSeconds;

        HttpWebRequest _current;
        volatile bool _aborted;

        static WebCall()
        {
            ServicePointManager.Expect100Continue = false;
            if (ServicePointManager.DefaultConnectionLimit < 32)
                ServicePointManager.DefaultConnectionLimit = 32;
        }

        public void Start(Action<WebResult> done)
        {
            var thread = new Thread(() => done(Run())) { IsBackground = true, Name = "WebCall" };
            thread.Start();
        }

        public void Abort()
        {
            _aborted = true;
            var request = _current;
            if (request != null)
                request.Abort();
        }

        public WebResult Run()
        {
            Uri uri;
            if (!Uri.TryCreate(Url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return Fail("Malformed URL");
            // A device without network reaches no server.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Fail("Cannot resolve destination host");

            string method = Method;
            byte[] body = Body;
            for (int redirects = 0; ; redirects++)
            {
                bool mapped;
                Uri target = WebHostMap.Resolve(uri, out mapped);
                if (target == null)
                    return Fail("Cannot resolve destination host");
                if (_aborted)
                    return Fail(Aborted);
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(target);
                    _current = request;
                    request.Proxy = null;
                    request.Method = method;
                    request.AllowAutoRedirect = false;
                    request.ServicePoint.Expect100Continue = false;
                    int timeout = TimeoutSeconds > 0 ? TimeoutSeconds * 1000 : Timeout.Infinite;
                    request.Timeout = timeout;
                    request.ReadWriteTimeout = timeout;
                    if (mapped)
                        request.Headers["X-Original-Host"] = uri.Host;
                    foreach (var header in Headers)
                        SetHeader(request, header.Key, header.Value);
                    if (body != null)
                    {
                        if (request.ContentType == null)
                            request.ContentType = ContentType ?? "application/octet-stream";
                        request.ContentLength = body.Length;
                        using (var stream = request.GetRequestStream())
                            stream.Write(body, 0, body.Length);
                    }
                    else if (method != "GET" && method != "HEAD")
                        request.ContentLength = 0;

                    HttpWebResponse response;
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException e) when (e.Response is HttpWebResponse)
                    {
                        response = (HttpWebResponse)e.Response;
                    }

                    using (response)
                    {
                        int code = (int)response.StatusCode;
                        string location = response.Headers["Location"];
                        if (IsRedirect(code) && !string.IsNullOrEmpty(location) && redirects < MaxRedirects)
                        {
                            uri = new Uri(uri, location);
                            if (code == 303 || ((code == 301 || code == 302) && method == "POST"))
                            {
                                method = "GET";
                                body = null;
                            }
                            continue;
                        }
                        var data = new MemoryStream();
                        using (var stream = response.GetResponseStream())
                            stream.CopyTo(data);
                        return new WebResult
                        {
                            StatusCode = code,
                            StatusLine = "HTTP/" + response.ProtocolVersion + " " + code + " " + response.StatusDescription,
                            Body = data.ToArray()
                        };
                    }
                }
                catch (WebException e)
                {
                    return Fail(_aborted ? Aborted : Describe(e));
                }
                catch (Exception e)
                {
                    return Fail(_aborted ? Aborted : e.Message);
                }
            }
        }

        static bool IsRedirect(int code)
        {
            return code == 301 || code == 302 || code == 303 || code == 307 || code == 308;
        }

        static WebResult Fail(string error)
        {
            return new WebResult { NetworkError = error };
        }

        static string Describe(WebException e)
        {
            switch (e.Status)
            {
                case WebExceptionStatus.NameResolutionFailure: return "Cannot resolve destination host";
                case WebExceptionStatus.ConnectFailure: return "Cannot connect to destination host";
                case WebExceptionStatus.Timeout: return "Request timeout";
                case WebExceptionStatus.RequestCanceled: return Aborted;
                default: return e.Message;
            }
        }

        static void SetHeader(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": request.ContentType = value; break;
                case "accept": request.Accept = value; break;
                case "user-agent": request.UserAgent = value; break;
                case "referer": request.Referer = value; break;
                case "content-length":
                case "host":
                case "connection":
                case "expect":
                case "transfer-encoding":
                    break;
                default: request.Headers[name] = value; break;
            }
        }
    }
}
