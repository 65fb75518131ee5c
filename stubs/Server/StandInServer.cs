// Server stand-in: all of the game's servers on one local HttpListener, routed by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
    /// <summary>
    /// Game server, chat rooms, config service, translations, news, coupons and cross-promotion on
    /// http://127.0.0.1:Port/, state in memory. Settings are read when Start runs.
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly object _sync = new object();
        private HttpListener _listener;
        private Thread _thread;

        private Accounts _accounts;
        private SaveGames _saveGames;
        private Ranking _ranking;
        private Matches _matches;
        private Chat _chat;
        private ConfigService _config;
        private Translations _translations;
        private News _news;
        private Coupons _coupons;
        private CrossPromotion _crossPromotion;

        /// <param name="port">Port to listen on; 0 picks a free one (read it from Port after Start).</param>
        /// <param name="configFile">The game config JSON served as the one active version; may be null or missing.</param>
        /// <param name="translationsFolder">Folder of one JSON file per language (en.json ...); may be null or missing.</param>
        public StandInServer(int port = 0, string configFile = null, string translationsFolder = null)
        {
            Port = port;
            ConfigFile = configFile;
            TranslationsFolder = translationsFolder;
            AdminName = Environment.GetEnvironmentVariable("GAME_ADMIN_NAME") ?? "defaultAdmin";
            int pin;
            AdminPin = int.TryParse(Environment.GetEnvironmentVariable("GAME_ADMIN_PIN"), out pin) ? pin : 53211;
            int seconds;
            TokenLifetime = int.TryParse(Environment.GetEnvironmentVariable("GAME_TOKEN_LIFETIME"), out seconds)
                ? TimeSpan.FromSeconds(seconds) : TimeSpan.FromHours(24);
        }

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public string ConfigFile { get; set; }
        public string TranslationsFolder { get; set; }
        /// <summary>Name and pin of the admin that POST /admin/createDefaultAccount makes (env GAME_ADMIN_NAME, GAME_ADMIN_PIN).</summary>
        public string AdminName { get; set; }
        public int AdminPin { get; set; }
        /// <summary>How long a token is valid (env GAME_TOKEN_LIFETIME, seconds).</summary>
        public TimeSpan TokenLifetime { get; set; }
        /// <summary>Data files of the stand-in; null takes the one built into this assembly (Data/*.json).</summary>
        public string CouponsFile { get; set; }
        public string NewsFile { get; set; }
        public string CrossPromotionFile { get; set; }
        /// <summary>Players per league on the leaderboards.</summary>
        public int LeagueSize { get; set; } = 50;

        public void Start()
        {
            if (_listener != null) return;
            if (Port == 0) Port = FreePort();
            if (_accounts == null) MakeServices();
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "ServerStandIn" };
            _thread.Start(_listener);
        }

        /// <summary>The services and their state, made at the first Start; a later Start after Stop keeps them.</summary>
        private void MakeServices()
        {
            _accounts = new Accounts(this);
            _saveGames = new SaveGames(_accounts);
            _ranking = new Ranking(_accounts, LeagueSize);
            _matches = new Matches(_accounts);
            _chat = new Chat(_accounts, this);
            _accounts.UserDeleted += _saveGames.DeleteAll;
            _accounts.UserDeleted += _ranking.DeleteAll;
            _config = new ConfigService(ConfigFile);
            _translations = new Translations(TranslationsFolder);
            _news = new News(DataFile.Read(NewsFile, "news.json"));
            _coupons = new Coupons(DataFile.Read(CouponsFile, "coupons.json"));
            _crossPromotion = new CrossPromotion(DataFile.Read(CrossPromotionFile, "crosspromo.json"));
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null) return;
            listener.Close();
            _thread.Join(2000);
        }

        public void Dispose()
        {
            Stop();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen(object state)
        {
            var listener = (HttpListener)state;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var headers = new Dictionary<string, string>();
                foreach (string name in request.Headers.AllKeys)
                {
                    headers[name] = request.Headers[name];
                }
                var exchange = new Exchange(request.HttpMethod, request.RawUrl, headers, body);
                lock (_sync)
                {
                    try
                    {
                        Route(exchange);
                    }
                    catch (Exception e)
                    {
                        exchange.Fail(e.GetType().Name + ": " + e.Message, 500);
                    }
                }
                var bytes = Encoding.UTF8.GetBytes(exchange.Answer);
                context.Response.StatusCode = exchange.Status;
                context.Response.ContentType = exchange.ContentType + "; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }

        private void Route(Exchange x)
        {
            string p = x.Path;
            bool handled;
            if (p.StartsWith("/socket/")) handled = _chat.HandleSocket(x);
            else if (p.StartsWith("/api/project/")) handled = IsTranslationRequest(x) ? _translations.Handle(x) : _config.Handle(x);
            else if (p == "/config/setConfig" || p == "/config/getConfig") handled = _config.HandleBackend(x);
            else if (p == "/up_partner/public/index.php") handled = _news.Handle(x);
            else if (p.EndsWith("/compare.php")) handled = _coupons.Handle(x);
            else if (p == "/promo/index.html" || p == "/crosspromo") handled = _crossPromotion.Handle(x);
            else if (p == "/savegame" || p == "/savegame/values" || p == "/admin/values") handled = _saveGames.Handle(x);
            else if (p.StartsWith("/user/") || p.StartsWith("/admin/")) handled = _accounts.Handle(x);
            else if (p == "/ranking" || p.StartsWith("/ranking/")) handled = _ranking.Handle(x);
            else if (p.StartsWith("/matchFinding/") || p == "/matchManagement") handled = _matches.Handle(x);
            else if (p == "/chatInfo" || p.StartsWith("/chatInfo/")) handled = _chat.HandleRegistry(x);
            else handled = false;
            if (!handled) x.Fail("Not found: " + x.Method + " " + p, 404);
        }

        /// <summary>
        /// The config service and the translation service share /api/project/get/{key}/...; the
        /// original host name tells them apart, else the config's own path shape (.../config/{version}/meta).
        /// </summary>
        private static bool IsTranslationRequest(Exchange x)
        {
            if (x.Host.StartsWith("translations.")) return true;
            if (x.Host.StartsWith("configservice.")) return false;
            string[] parts = x.Path.Split('/');
            bool configMeta = parts.Length == 8 && parts[5] == "config" && parts[7] == "meta";
            return (parts.Length > 3 && parts[3] == "all") || (parts.Length > 3 && parts[3] == "get" && !configMeta);
        }
    }
}
