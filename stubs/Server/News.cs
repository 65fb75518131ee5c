// Server stand-in: the news server (/up_partner/public/index.php?module=API&controller=GameNews&action=getNews).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>News items from a data file: [{"game":n (optional),"language":"en","heading","text","url","url_text","img_path"}].</summary>
    internal class News
    {
        private readonly JArray _items;

        public News(string json)
        {
            _items = json == null ? new JArray() : JArray.Parse(json);
        }

        public bool Handle(Exchange x)
        {
            if (x.Method != "GET") return false;
            if (x.Arg("module") != "API" || x.Arg("controller") != "GameNews" || x.Arg("action") != "getNews")
            {
                x.Fail("Unknown module, controller or action", 400);
                return true;
            }
            string game = x.Arg("game"), language = x.Arg("language");
            var items = _items.OfType<JObject>()
                .Where(i => Exchange.Str(i, "language") == language && (i["game"] == null || Exchange.Str(i, "game") == game))
                .Select(i => new
                {
                    heading = Exchange.Str(i, "heading"),
                    text = Exchange.Str(i, "text"),
                    url = Exchange.Str(i, "url"),
                    url_text = Exchange.Str(i, "url_text"),
                    img_path = Exchange.Str(i, "img_path")
                });
            x.Json(items.ToArray());
            return true;
        }
    }
}
