// Server stand-in: the chat server registry (/chatInfo...) and the chat rooms, spoken over plain HTTP long-polling (/socket/...).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal class Chat
    {
        private class ChatInfo
        {
            public string[] locales;
            public string uri;
            public float workload;
            public int port;
        }

        private class Session
        {
            public string Id;
            public string Room;
            public List<JObject> Pending = new List<JObject>();
        }

        private readonly Accounts _accounts;
        private readonly List<ChatInfo> _registry = new List<ChatInfo>();
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        public Chat(Accounts accounts, StandInServer server)
        {
            _accounts = accounts;
            // The chat rooms of this server register themselves, as a chat server does on its start.
            _registry.Add(new ChatInfo { locales = new[] { "default" }, uri = "http://127.0.0.1", workload = 0f, port = server.Port });
        }

        public bool HandleRegistry(Exchange x)
        {
            switch (x.Method + " " + x.Path)
            {
                case "GET /chatInfo/locales":
                    string locale = x.Arg("locale");
                    x.Json(new { success = true, chatInfos = _registry.Where(c => c.locales != null && c.locales.Contains(locale)).ToArray() });
                    return true;
                case "GET /chatInfo":
                    if (_accounts.Authenticate(x) == null) return true;
                    // The registered chat server with the least workload.
                    var least = _registry.OrderBy(c => c.workload).FirstOrDefault();
                    if (least == null) x.Fail("No chat server registered", 404);
                    else x.Json(new { success = true, chatInfo = least });
                    return true;
                case "POST /chatInfo":
                case "DELETE /chatInfo":
                    if (_accounts.Authenticate(x) == null) return true;
                    ChatInfo info;
                    try
                    {
                        info = JsonConvert.DeserializeObject<ChatInfo>(x.Body);
                    }
                    catch (JsonException)
                    {
                        info = null;
                    }
                    if (info == null || info.uri == null)
                    {
                        x.Fail("uri is required", 400);
                        return true;
                    }
                    if (x.Method == "DELETE")
                    {
                        // Each registration is an entry of its own: the ones equal to the info sent go.
                        int removed = _registry.RemoveAll(c => c.uri == info.uri && c.port == info.port && c.workload == info.workload && (c.locales ?? new string[0]).SequenceEqual(info.locales ?? new string[0]));
                        x.Json(new { success = true, deleted = removed });
                        return true;
                    }
                    _registry.Add(info);
                    x.Json(new { success = true, chatInfo = info });
                    return true;
                default:
                    return false;
            }
        }

        private static JObject Event(string name, params object[] args)
        {
            return new JObject { ["event"] = name, ["args"] = JArray.FromObject(args) };
        }

        private void SendToRoom(string room, JObject message)
        {
            foreach (var session in _sessions.Values.Where(s => s.Room == room))
            {
                session.Pending.Add((JObject)message.DeepClone());
            }
        }

        private void Join(Session session, string room)
        {
            string old = session.Room;
            session.Room = string.IsNullOrEmpty(room) ? null : room;
            if (old != null && old != session.Room) SendToRoom(old, Event("usercount", _sessions.Values.Count(s => s.Room == old)));
            if (session.Room != null) SendToRoom(session.Room, Event("usercount", _sessions.Values.Count(s => s.Room == session.Room)));
        }

        /// <summary>
        /// connect?room=R gives {"session":S}; emit?session=S takes {"event":E,"args":[...]};
        /// poll?session=S hands out the pending events; disconnect?session=S leaves.
        /// </summary>
        public bool HandleSocket(Exchange x)
        {
            if (x.Path == "/socket/connect" && x.Method == "POST")
            {
                var created = new Session { Id = Guid.NewGuid().ToString("N") };
                _sessions[created.Id] = created;
                Join(created, x.Arg("room"));
                x.Json(new { session = created.Id });
                return true;
            }
            string call = x.Method + " " + x.Path;
            if (call != "POST /socket/emit" && call != "GET /socket/poll" && call != "POST /socket/disconnect") return false;
            Session session;
            if (!_sessions.TryGetValue(x.Arg("session") ?? string.Empty, out session))
            {
                x.Fail("Unknown session", 404);
                return true;
            }
            if (call == "GET /socket/poll")
            {
                x.Json(session.Pending);
                session.Pending = new List<JObject>();
            }
            else if (call == "POST /socket/disconnect")
            {
                _sessions.Remove(session.Id);
                Join(session, null);
                x.Json(new { success = true });
            }
            else Emit(x, session);
            return true;
        }

        private void Emit(Exchange x, Session session)
        {
            var packet = x.JsonBody();
            string name = Exchange.Str(packet, "event");
            var args = packet == null ? null : packet["args"] as JArray;
            if (name == null || args == null)
            {
                x.Fail("event and args are required", 400);
                return;
            }
            // The client sends its joinroom and message payloads as JSON text.
            var first = args.Count == 0 ? null : args[0].Type == JTokenType.String ? Parse((string)args[0]) : args[0] as JObject;
            if (name == "joinroom")
            {
                Join(session, Exchange.Str(first, "roomName"));
            }
            else if (name == "message")
            {
                var account = _accounts.FromToken(Exchange.Str(first, "token"));
                var data = first == null ? null : first["data"] as JObject;
                string room = session.Room ?? Exchange.Str(first, "room");
                if (account == null) session.Pending.Add(Event("error", "Not authenticated"));
                else if (data == null || room == null) session.Pending.Add(Event("error", "A message needs data and a room"));
                else SendToRoom(room, new JObject { ["event"] = "message", ["args"] = new JArray(data) });
            }
            else if (session.Room != null)
            {
                SendToRoom(session.Room, new JObject { ["event"] = name, ["args"] = args });
            }
            x.Json(new { success = true });
        }

        private static JObject Parse(string text)
        {
            try
            {
                return JObject.Parse(text);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
