// BestHTTP stand-in (BestHTTP.SocketIO): a Socket.IO client over plain HTTP long-polling to the server stand-in's chat rooms.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json.Linq;
using PlatformStandIn;
using UnityEngine.Networking;

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public class SocketOptions
    {
        public bool AutoConnect { get; set; } = true;

        /// <summary>Kept only: every transport is the stand-in's HTTP long-polling.</summary>
        public TransportTypes ConnectWith { get; set; }
    }

    /// <summary>One event: its name and arguments as the JSON array ["name", arg, ...].</summary>
    public class Packet
    {
        internal Packet(string eventName, JArray args)
        {
            EventName = eventName;
            var payload = new JArray(eventName);
            foreach (var arg in args)
                payload.Add(arg);
            Payload = payload.ToString(Newtonsoft.Json.Formatting.None);
        }

        public string EventName { get; private set; }

        public string Payload { get; private set; }

        /// <summary>The payload without the event name; with removeArrayMark, without the brackets too.</summary>
        public string RemoveEventName(bool removeArrayMark)
        {
            var items = JArray.Parse(Payload).Skip(1).Select(t => t.ToString(Newtonsoft.Json.Formatting.None));
            string joined = string.Join(",", items);
            return removeArrayMark ? joined : "[" + joined + "]";
        }
    }

    public class Socket
    {
        readonly SocketManager _manager;
        readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager)
        {
            _manager = manager;
        }

        public bool IsOpen { get; internal set; }

        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            if (!_handlers.TryGetValue(eventName, out list))
                _handlers[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            _manager.Send(eventName, new JArray((args ?? new object[0]).Select(a => a == null ? JValue.CreateNull() : JToken.FromObject(a))));
            return this;
        }

        public void Disconnect()
        {
            _manager.Close();
        }

        internal void Raise(string eventName, JArray args)
        {
            if (eventName == "connect")
                IsOpen = true;
            else if (eventName == "disconnect")
                IsOpen = false;
            List<SocketIOCallback> list;
            if (!_handlers.TryGetValue(eventName, out list))
                return;
            var packet = new Packet(eventName, args);
            object[] values = args.Select(Plain).ToArray();
            foreach (var callback in list.ToArray())
                callback(this, packet, values);
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    /// <summary>
    /// Talks to the chat server at the Uri's scheme, host and port (mapped by WebHostMap like every
    /// web request): POST /socket/connect?room=R answers {"session":"S"}; then a background thread
    /// sends each Emit as POST /socket/emit?room=R&amp;session=S with {"event":..,"args":[..]} and
    /// polls GET /socket/poll?room=R&amp;session=S for a JSON array of {"event":..,"args":[..]};
    /// Close posts /socket/disconnect. R is the Uri's "room" query value (empty when it has none).
    /// Events (connect, the server's events, error, disconnect) reach the handlers on the frame loop.
    /// </summary>
    public class SocketManager : IDisposable
    {
        const int PollIntervalMs = 100;

        readonly string _base;
        readonly string _room;
        readonly ConcurrentQueue<KeyValuePair<string, JArray>> _incoming = new ConcurrentQueue<KeyValuePair<string, JArray>>();
        readonly ConcurrentQueue<JObject> _outgoing = new ConcurrentQueue<JObject>();
        readonly AutoResetEvent _wake = new AutoResetEvent(false);
        volatile bool _closing;
        bool _opened;
        bool _finished;

        public SocketManager(Uri uri, SocketOptions options)
        {
            // The stub keeps only the scheme and authority, so any path in the Uri is dropped.
            // BestHTTP differs: it sends the handshake to the Uri's own path, such as /socket.io/.
            _base = uri.Scheme + "://" + uri.Authority;
            _room = QueryValue(uri.Query, "room") ?? string.Empty;
            Socket = new Socket(this);
            if (options == null || options.AutoConnect)
                Open();
        }

        public Socket Socket { get; private set; }

        public void Open()
        {
            if (_opened)
                return;
            _opened = true;
            FrameRunner.EveryFrame(Deliver, () => _closing = true);
            var thread = new Thread(Run) { IsBackground = true, Name = "SocketManager" };
            thread.Start();
        }

        public void Close()
        {
            if (!_opened || _closing)
                return;
            _closing = true;
            _wake.Set();
        }

        public void Dispose()
        {
            Close();
        }

        internal void Send(string eventName, JArray args)
        {
            _outgoing.Enqueue(new JObject { { "event", eventName }, { "args", args } });
            _wake.Set();
        }

        bool Deliver()
        {
            KeyValuePair<string, JArray> item;
            while (_incoming.TryDequeue(out item))
            {
                if (item.Key == null)
                {
                    _finished = true;
                    continue;
                }
                Socket.Raise(item.Key, item.Value);
            }
            return !_finished;
        }

        void Raise(string eventName, params object[] args)
        {
            _incoming.Enqueue(new KeyValuePair<string, JArray>(eventName, new JArray(args)));
        }

        void Run()
        {
            string session = null;
            try
            {
                var connected = Call("POST", "/socket/connect?room=" + Uri.EscapeDataString(_room), null);
                session = (string)JObject.Parse(connected)["session"];
                Raise("connect");
                string query = "?room=" + Uri.EscapeDataString(_room) + "&session=" + Uri.EscapeDataString(session);
                while (!_closing)
                {
                    JObject message;
                    while (_outgoing.TryDequeue(out message))
                        Call("POST", "/socket/emit" + query, message.ToString(Newtonsoft.Json.Formatting.None));
                    foreach (var item in JArray.Parse(Call("GET", "/socket/poll" + query, null)))
                        _incoming.Enqueue(new KeyValuePair<string, JArray>((string)item["event"], item["args"] as JArray ?? new JArray()));
                    _wake.WaitOne(PollIntervalMs);
                }
                try { Call("POST", "/socket/disconnect" + query, null); }
                catch (Exception) { }
                Raise("disconnect", "io client disconnect");
            }
            catch (Exception e)
            {
                Raise("error", e.Message);
                if (session != null)
                    Raise("disconnect", "transport error");
            }
            _incoming.Enqueue(new KeyValuePair<string, JArray>(null, null));
        }

        string Call(string method, string pathAndQuery, string body)
        {
            var call = new WebCall { Method = method, Url = _base + pathAndQuery, TimeoutSeconds = 30 };
            if (body != null)
            {
                call.Body = Encoding.UTF8.GetBytes(body);
                call.ContentType = "application/json";
            }
            var result = call.Run();
            if (result.NetworkError != null)
                throw new InvalidOperationException(result.NetworkError);
            if (result.StatusCode >= 400)
                throw new InvalidOperationException(result.StatusLine);
            return Encoding.UTF8.GetString(result.Body);
        }

        static string QueryValue(string query, string name)
        {
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == name)
                    return Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return null;
        }
    }
}
