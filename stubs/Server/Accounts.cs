// Server stand-in: the game server's accounts, sign-in, profile and admin calls (/user/..., /admin/...).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>A player or an admin of the game server.</summary>
    internal class Account
    {
        public string Id;
        public int Pin;
        public bool IsAdmin;
        public string Locale;
        public string UserName;
        public string FirstName;
        public string LastName;
        public string Email;
        public string Gender;
        public string PictureUrl;
        public string ProfileLink;
        public string SocialContext;
        public string SocialProfileId;
        public DateTime LastLogin;
    }

    internal class Ban
    {
        public string Id;
        public string UserId;
        public long BanTime;
        public string SocialContext;
        public string SocialProfileId;
        public string Email;
    }

    internal class Accounts
    {
        private readonly StandInServer _server;
        private readonly Jwt _jwt = new Jwt();
        private readonly Random _random = new Random();
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private readonly List<Ban> _bans = new List<Ban>();
        private int _nextId = 100001;

        public event Action<string> UserDeleted;

        public Accounts(StandInServer server)
        {
            _server = server;
        }

        public Account Find(string id)
        {
            Account account;
            return id != null && _accounts.TryGetValue(id, out account) ? account : null;
        }

        public IEnumerable<Account> Players
        {
            get { return _accounts.Values.Where(a => !a.IsAdmin); }
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>The account of a valid, unexpired token; null otherwise.</summary>
        public Account FromToken(string token)
        {
            var payload = _jwt.Read(token, Now());
            return payload == null ? null : Find((string)payload["userId"]);
        }

        /// <summary>The account of the request's bearer token; null after answering 401 when it is missing, bad or expired.</summary>
        public Account Authenticate(Exchange x)
        {
            var account = FromToken(x.BearerToken());
            if (account == null) x.Fail("Not authenticated", 401);
            return account;
        }

        public Account AuthenticateAdmin(Exchange x)
        {
            var account = Authenticate(x);
            if (account != null && !account.IsAdmin)
            {
                x.Fail("Admin rights required", 403);
                return null;
            }
            return account;
        }

        public bool Handle(Exchange x)
        {
            switch (x.Method + " " + x.Path)
            {
                case "PUT /user/create": Create(x); return true;
                case "POST /user/login": Login(x); return true;
                case "GET /user/refreshtoken": Refresh(x, Authenticate(x)); return true;
                case "GET /user/profile": Profile(x, Authenticate(x)); return true;
                case "GET /user/pin": Pin(x, Authenticate(x)); return true;
                case "POST /user/update": Update(x, Authenticate(x)); return true;
                case "POST /user/updateSocialData": UpdateSocialData(x, Authenticate(x)); return true;
                case "POST /admin/createDefaultAccount": CreateDefaultAdmin(x); return true;
                case "POST /admin/createAccount": CreateAdmin(x, AuthenticateAdmin(x)); return true;
                case "POST /admin/login": AdminLogin(x); return true;
                case "GET /admin/refreshtoken": Refresh(x, AuthenticateAdmin(x)); return true;
                case "DELETE /admin/deleteUser": DeleteUser(x, AuthenticateAdmin(x)); return true;
                case "GET /admin/getBannedUsers": BannedUsers(x, AuthenticateAdmin(x)); return true;
                case "DELETE /admin/deleteBan": DeleteBan(x, AuthenticateAdmin(x)); return true;
                default: return false;
            }
        }

        private Account NewAccount(bool isAdmin)
        {
            var account = new Account
            {
                Id = (_nextId++).ToString(),
                Pin = _random.Next(10000, 100000),
                IsAdmin = isAdmin,
                LastLogin = DateTime.UtcNow
            };
            _accounts[account.Id] = account;
            return account;
        }

        private string Token(Account account)
        {
            long now = Now();
            var payload = new JObject
            {
                ["userId"] = account.Id,
                ["iat"] = now,
                ["exp"] = now + (long)_server.TokenLifetime.TotalSeconds,
                ["locale"] = account.Locale,
                ["name"] = account.UserName,
                ["profileImageURL"] = account.PictureUrl
            };
            if (account.IsAdmin) payload["role"] = "admin";
            return _jwt.Make(payload);
        }

        private void SignedIn(Exchange x, Account account)
        {
            account.LastLogin = DateTime.UtcNow;
            x.Json(new { success = true, token = Token(account), pin = account.Pin });
        }

        private void Create(Exchange x)
        {
            var account = NewAccount(false);
            account.Locale = x.Arg("locale");
            SignedIn(x, account);
        }

        private void Login(Exchange x)
        {
            var request = x.JsonBody();
            if (request == null)
            {
                x.Fail("Bad request", 400);
                return;
            }
            string userId = Exchange.Str(request, "userId");
            string socialContext = Exchange.Str(request, "socialContext");
            string socialProfileId = Exchange.Str(request["data"] as JObject, "socialProfileId");
            Account account;
            if (!string.IsNullOrEmpty(userId))
            {
                account = Find(userId);
                int? pin = Exchange.Int(request, "pin");
                if (IsBanned(userId, null, account == null ? null : account.Email))
                {
                    x.Fail("User is banned");
                    return;
                }
                if (account == null || account.IsAdmin || pin != account.Pin)
                {
                    x.Fail("Wrong user id or pin");
                    return;
                }
            }
            else if (!string.IsNullOrEmpty(socialProfileId))
            {
                account = Players.FirstOrDefault(a => a.SocialProfileId == socialProfileId
                    && (socialContext == null || string.Equals(a.SocialContext, socialContext, StringComparison.OrdinalIgnoreCase)));
                if (IsBanned(account == null ? null : account.Id, socialProfileId, account == null ? null : account.Email))
                {
                    x.Fail("User is banned");
                    return;
                }
                if (account == null)
                {
                    x.Fail("No user with this social profile");
                    return;
                }
            }
            else
            {
                x.Fail("userId and pin or socialContext and data.socialProfileId are required");
                return;
            }
            SignedIn(x, account);
        }

        private void Refresh(Exchange x, Account account)
        {
            if (account != null) x.Json(new { success = true, token = Token(account) });
        }

        private void Profile(Exchange x, Account account)
        {
            if (account == null) return;
            x.Json(new
            {
                success = true,
                user = new
                {
                    _id = account.Id,
                    socialProfileId = account.SocialProfileId,
                    userName = account.UserName,
                    profileImageURL = account.PictureUrl,
                    socialContext = account.SocialContext,
                    profileLink = account.ProfileLink,
                    lastLogin = account.LastLogin.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture)
                }
            });
        }

        private void Pin(Exchange x, Account account)
        {
            if (account != null) x.Json(new { success = true, pin = account.Pin });
        }

        private void Update(Exchange x, Account account)
        {
            if (account == null) return;
            var request = x.JsonBody();
            if (request == null)
            {
                x.Fail("Bad request", 400);
                return;
            }
            account.UserName = Exchange.Str(request, "userName") ?? account.UserName;
            account.FirstName = Exchange.Str(request, "firstName") ?? account.FirstName;
            account.LastName = Exchange.Str(request, "lastName") ?? account.LastName;
            account.Email = Exchange.Str(request, "email") ?? account.Email;
            account.Gender = Exchange.Str(request, "gender") ?? account.Gender;
            account.Locale = Exchange.Str(request, "locale") ?? account.Locale;
            account.PictureUrl = Exchange.Str(request, "pictureURL") ?? account.PictureUrl;
            Profile(x, account);
        }

        private void UpdateSocialData(Exchange x, Account account)
        {
            if (account == null) return;
            var request = x.JsonBody();
            string socialProfileId = Exchange.Str(request, "socialProfileId");
            if (string.IsNullOrEmpty(socialProfileId))
            {
                x.Fail("socialProfileId is required");
                return;
            }
            if (IsBanned(null, socialProfileId, null))
            {
                x.Fail("User is banned");
                return;
            }
            if (Players.Any(a => a != account && a.SocialProfileId == socialProfileId))
            {
                x.Fail("Social profile is linked to another user");
                return;
            }
            account.SocialContext = Exchange.Str(request, "socialContext");
            account.SocialProfileId = socialProfileId;
            account.ProfileLink = Exchange.Str(request, "profileURL") ?? account.ProfileLink;
            account.PictureUrl = Exchange.Str(request, "pictureURL") ?? account.PictureUrl;
            x.Json(new { success = true });
        }

        private Account FindAdmin(string name)
        {
            return _accounts.Values.FirstOrDefault(a => a.IsAdmin && a.UserName == name);
        }

        private void CreateDefaultAdmin(Exchange x)
        {
            if (FindAdmin(_server.AdminName) != null)
            {
                x.Fail("Default account already exists");
                return;
            }
            var admin = NewAccount(true);
            admin.UserName = _server.AdminName;
            admin.Pin = _server.AdminPin;
            x.Json(new { success = true });
        }

        private void CreateAdmin(Exchange x, Account creator)
        {
            if (creator == null) return;
            var request = x.JsonBody();
            string name = Exchange.Str(request, "name");
            if (string.IsNullOrEmpty(name))
            {
                x.Fail("name is required");
                return;
            }
            if (FindAdmin(name) != null)
            {
                x.Fail("Admin name already taken");
                return;
            }
            var admin = NewAccount(true);
            admin.UserName = name;
            admin.FirstName = Exchange.Str(request, "firstName");
            admin.LastName = Exchange.Str(request, "lastName");
            admin.Email = Exchange.Str(request, "email");
            admin.PictureUrl = Exchange.Str(request, "pictureURL");
            admin.Gender = Exchange.Str(request, "gender");
            admin.Locale = Exchange.Str(request, "locale");
            SignedIn(x, admin);
        }

        private void AdminLogin(Exchange x)
        {
            var request = x.JsonBody();
            var admin = FindAdmin(Exchange.Str(request, "userName"));
            if (admin == null || Exchange.Int(request, "pin") != admin.Pin)
            {
                x.Fail("Wrong admin name or pin");
                return;
            }
            SignedIn(x, admin);
        }

        private void DeleteUser(Exchange x, Account admin)
        {
            if (admin == null) return;
            string userId = x.Arg("userId");
            if (string.IsNullOrEmpty(userId))
            {
                x.Fail("userId is required", 400);
                return;
            }
            bool ban = x.Arg("ban") == "true";
            var account = Find(userId);
            bool deleted = account != null && !account.IsAdmin;
            if (ban && !IsBanned(userId, null, null))
            {
                _bans.Add(new Ban
                {
                    Id = Guid.NewGuid().ToString("N").Substring(0, 24),
                    UserId = userId,
                    BanTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    SocialContext = deleted ? account.SocialContext : null,
                    SocialProfileId = deleted ? account.SocialProfileId : null,
                    Email = deleted ? account.Email : null
                });
            }
            if (deleted)
            {
                _accounts.Remove(userId);
                if (UserDeleted != null) UserDeleted(userId);
            }
            x.Json(new { success = true, deleted = deleted, userId = userId, banned = ban });
        }

        private bool IsBanned(string userId, string socialProfileId, string email)
        {
            return _bans.Any(b => (userId != null && b.UserId == userId)
                || (socialProfileId != null && b.SocialProfileId == socialProfileId)
                || (email != null && b.Email == email));
        }

        private void BannedUsers(Exchange x, Account admin)
        {
            if (admin == null) return;
            int from, limit;
            if (!int.TryParse(x.Arg("from"), out from)) from = 0;
            if (!int.TryParse(x.Arg("limit"), out limit)) limit = int.MaxValue;
            var page = _bans.OrderBy(b => b.BanTime).Skip(from).Take(limit).Select(b => new
            {
                _id = b.Id,
                userId = b.UserId,
                banTime = b.BanTime,
                socialContext = b.SocialContext,
                socialProfileId = b.SocialProfileId,
                email = b.Email
            });
            x.Json(new { success = true, bannedUsers = page.ToArray() });
        }

        private void DeleteBan(Exchange x, Account admin)
        {
            if (admin == null) return;
            string userId = x.Arg("userId"), socialProfileId = x.Arg("socialProfileId"), email = x.Arg("email");
            if (userId == null && socialProfileId == null && email == null)
            {
                x.Fail("userId, socialProfileId or email is required", 400);
                return;
            }
            int removed = _bans.RemoveAll(b => (userId != null && b.UserId == userId)
                || (socialProfileId != null && b.SocialProfileId == socialProfileId)
                || (email != null && b.Email == email));
            x.Json(new { success = true, deletedEntries = removed });
        }
    }
}
