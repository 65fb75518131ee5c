// Web stand-in (UnityEngine): the old WWW request (a yield instruction over UnityWebRequest) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Starts its request when made; a coroutine that yields it waits while !isDone. An HTTP error
    /// reads "404 Not Found" in error, with the body kept in text.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            _request = UnityWebRequest.Post(url, form);
            _request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !_request.isDone; } }

        public bool isDone { get { return _request.isDone; } }

        public string error
        {
            get
            {
                if (!_request.isDone)
                    return null;
                if (_request.isNetworkError)
                    return _request.error;
                if (_request.isHttpError)
                {
                    string line = _request.error;
                    int space = line.IndexOf(' ');
                    return space >= 0 ? line.Substring(space + 1) : line;
                }
                return null;
            }
        }

        public byte[] bytes { get { return _request.isDone ? _request.downloadHandler.data : new byte[0]; } }

        public string text { get { return _request.isDone ? _request.downloadHandler.text : string.Empty; } }

        public void Dispose()
        {
            _request.Dispose();
        }

        public static string EscapeURL(string s, Encoding e)
        {
            var result = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
                    result.Append(c);
                else if (c == ' ')
                    result.Append('+');
                else
                    result.Append('%').Append(b.ToString("x2"));
            }
            return result.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }
    }

    /// <summary>Fields sent form-urlencoded.</summary>
    public class WWWForm
    {
        readonly MemoryStream _data = new MemoryStream();

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            if (_data.Length > 0)
                _data.WriteByte((byte)'&');
            byte[] field = Encoding.ASCII.GetBytes(WWW.EscapeURL(fieldName, Encoding.UTF8) + "=" + WWW.EscapeURL(value ?? string.Empty, e));
            _data.Write(field, 0, field.Length);
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data { get { return _data.ToArray(); } }
    }
}
