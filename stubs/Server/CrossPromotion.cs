// Server stand-in: the cross-promotion server: the promo page (/promo/index.html) and install registration (POST /crosspromo).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// Promoted games from a data file: [{"gameId":n,"name","packageName","url"}]. The page talks to
    /// the game through uniwebview://Action?args links; an install is registered once per player and game.
    /// </summary>
    internal class CrossPromotion
    {
        private readonly JArray _games;
        private readonly HashSet<string> _installs = new HashSet<string>();

        public CrossPromotion(string json)
        {
            _games = json == null ? new JArray() : JArray.Parse(json);
        }

        public bool Handle(Exchange x)
        {
            if (x.Method == "GET" && x.Path == "/promo/index.html")
            {
                Page(x);
                return true;
            }
            if (x.Method == "POST" && x.Path == "/crosspromo")
            {
                Register(x);
                return true;
            }
            return false;
        }

        private void Register(Exchange x)
        {
            var form = x.Form();
            string mode, userId, targetId;
            form.TryGetValue("mode", out mode);
            form.TryGetValue("userId", out userId);
            form.TryGetValue("targetId", out targetId);
            string status;
            if (mode != "registerinstall") status = "UNKNOWN_MODE";
            else if (string.IsNullOrEmpty(userId) || !_games.OfType<JObject>().Any(g => Exchange.Str(g, "gameId") == targetId)) status = "ERROR";
            else status = _installs.Add(userId + "|" + targetId) ? "OK" : "ALREADY_INSTALLED";
            x.Text(JsonConvert.SerializeObject(new { status = status }), "application/json");
        }

        /// <summary>The page for crossPromoData {"pure_game","customReward","lang","os","store","userId"}: every other game, with its links.</summary>
        private void Page(Exchange x)
        {
            JObject data;
            try
            {
                data = JObject.Parse(x.Arg("crossPromoData") ?? string.Empty);
            }
            catch (JsonException)
            {
                x.Fail("crossPromoData is required", 400);
                return;
            }
            string game = Exchange.Str(data, "pure_game"), userId = Exchange.Str(data, "userId");
            bool german = Exchange.Str(data, "lang") == "de";
            int reward = Exchange.Int(data, "customReward") ?? 0;
            var others = _games.OfType<JObject>().Where(g => Exchange.Str(g, "gameId") != game).ToList();
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(german ? "Weitere Spiele" : "More games").Append("</title>\n");
            html.Append("<script>\nfunction setInstalledApps(list) { list.split(',').forEach(function (p) { var e = document.querySelector('[data-package=\"' + p + '\"]'); if (e) e.className = 'installed'; }); }\n");
            html.Append("function onInstallRegistered(id) { var e = document.getElementById('game-' + id); if (e) e.className = 'registered'; }\n</script></head>\n<body>\n");
            html.Append("<h1>").Append(german ? "Weitere Spiele" : "More games").Append("</h1>\n");
            html.Append("<a href=\"uniwebview://PageChanged?page=Games\">").Append(german ? "Spiele" : "Games").Append("</a>\n");
            html.Append("<a href=\"uniwebview://GetInstalledApps?data=").Append(string.Join(",", others.Select(g => Exchange.Str(g, "packageName")))).Append("\">")
                .Append(german ? "Installierte Spiele" : "Installed games").Append("</a>\n<ul>\n");
            foreach (var g in others)
            {
                string id = Exchange.Str(g, "gameId"), package = Exchange.Str(g, "packageName"), url = Uri.EscapeDataString(Exchange.Str(g, "url") ?? string.Empty);
                bool registered = _installs.Contains(userId + "|" + id);
                html.Append("<li id=\"game-").Append(id).Append("\" data-package=\"").Append(package).Append("\"").Append(registered ? " class=\"registered\"" : string.Empty).Append(">")
                    .Append(WebUtility.HtmlEncode(Exchange.Str(g, "name")));
                if (reward > 0 && !registered) html.Append(german ? " (Belohnung: " : " (reward: ").Append(reward).Append(")");
                html.Append("\n <a href=\"uniwebview://InstallApp?targetGameId=").Append(id).Append("&packageName=").Append(package).Append("&url=").Append(url).Append("\">")
                    .Append(german ? "Installieren" : "Install").Append("</a>\n");
                html.Append(" <a href=\"uniwebview://LaunchApp?packageName=").Append(package).Append("&url=").Append(url).Append("\">")
                    .Append(german ? "Spielen" : "Play").Append("</a>\n</li>\n");
            }
            html.Append("</ul>\n<a href=\"uniwebview://Close\">").Append(german ? "Schließen" : "Close").Append("</a>\n</body></html>\n");
            x.Text(html.ToString(), "text/html");
        }
    }
}
