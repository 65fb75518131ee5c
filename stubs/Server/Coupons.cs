// Server stand-in: the coupon server (.../coupon-system/src/compare.php?id=&os=&code=&hash=).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// Codes and their packages from a data file: [{"code":"XXXX-XXXX-XXXX","package":{"HardCurrency":n,"Premium":days},"game":n (optional)}].
    /// A known code is a success once per player, a warning after; an unknown code is an error.
    /// The request names no player, so requests without a user argument count as one player.
    /// </summary>
    internal class Coupons
    {
        private readonly JArray _codes;
        private readonly HashSet<string> _used = new HashSet<string>();

        public Coupons(string json)
        {
            _codes = json == null ? new JArray() : JArray.Parse(json);
        }

        public bool Handle(Exchange x)
        {
            if (x.Method != "GET") return false;
            string game = x.Arg("id"), code = (x.Arg("code") ?? string.Empty).Trim().ToUpperInvariant();
            int id;
            int.TryParse(game, out id);
            var values = new { OS = x.Arg("os"), Code = code, Hash = x.Arg("hash"), Lang = x.Arg("lang"), ID = id };
            var coupon = _codes.OfType<JObject>().FirstOrDefault(c =>
                string.Equals(Exchange.Str(c, "code"), code, StringComparison.OrdinalIgnoreCase) && (c["game"] == null || Exchange.Str(c, "game") == game));
            string use = game + "|" + (x.Arg("user") ?? string.Empty) + "|" + code;
            if (coupon == null)
            {
                x.Json(new { State = "error", Message = "This code is not valid.", Package = (object)null, Values = values });
            }
            else if (!_used.Add(use))
            {
                x.Json(new { State = "warning", Message = "You have already redeemed this code.", Package = (object)null, Values = values });
            }
            else
            {
                x.Json(new { State = "success", Message = "Code redeemed.", Package = coupon["package"], Values = values });
            }
            return true;
        }
    }
}
