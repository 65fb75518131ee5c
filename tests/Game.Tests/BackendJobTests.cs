/*
 * Runs the backend test scene and the config tool scene in a GameHost, one host per test, each
 * with its own data folder. A test opens a scene with the host's start command, taps buttons, and
 * then steps frames until a panel's status line in the printed screen shows the expected text. Tap
 * and RunUntil do this polling, and each wait is capped at 20 seconds of wall-clock time. Dispose
 * stops the host, clears WebHostMap and deletes the data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BackendService;
using Host;
using ServerStandIn;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The backend library's jobs as a developer runs them: the backend test scene and
    /// the config tool scene opened in the host, their buttons tapped, their status fields read.
    /// </summary>
    public class BackendJobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the Guid gives every test a data folder of
        /// its own under the temp path.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "backend-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        /// <summary>
        /// Engine.Reset runs before the host is built and started, so the host begins from freshly
        /// reset engine state.
        /// </summary>
        public BackendJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
            _host.Start();
        }

        [Fact]
        public void ASocialIdLinkedToTheAccountSignsInAfterLoggingOut()
        {
            Open("BackendTestSaveLoad");
            Tap("Canvas/Auth/CreateAccount", "Auth", "True ");
            // The account's user id is kept so the social login can be shown to return the same
            // account.
            string userId = JWTUtil.GetTokenData().userId;

            Tap("Canvas/Auth/UpdateProfileSocial", "Auth", "Update was successfull: True");
            _host.Command("tap Canvas/Auth/Logout");
            Assert.False(JWTUtil.IsUsterTokenAvailable());
            Tap("Canvas/Auth/LoginSocial", "Auth", "True ");

            // The same id after logout and social login shows that the social id was linked to the
            // account created above.
            Assert.Equal(userId, JWTUtil.GetTokenData().userId);
            Tap("Canvas/Auth/GetProfile", "Auth", "socialContext: Test profilId: socialId");
        }

        [Fact]
        public void AnAdminBansAPlayerListsAndLiftsTheBanAndPatchesAPlayersSave()
        {
            Open("BackendTestSaveLoad");
            RunUntil(() => JWTUtil.IsUsterTokenAvailable());
            // The scene signs its player in on start; Save writes a save with Increment 100.
            _host.Command("tap Canvas/SaveLoad/Save");
            // The save and the load go out on their own threads: load again until the save is in.
            int frames = 0;
            RunUntil(() =>
            {
                // The counter only counts polls. Load is tapped on polls 1, 31, 61 and so on, so a
                // load is sent again about every 30 frames until the save is in.
                if (++frames % 30 == 1)
                {
                    _host.Command("tap Canvas/SaveLoad/Load");
                }
                // The printed JSON escapes its quotes, so the match looks for the backslash-quote
                // form.
                return _host.Print().Contains("Increment\\\":101");
            }, () => "the save never came back");
            string playerToken = JWTUtil.GetUserToken();
            string playerId = JWTUtil.GetTokenData().userId;

            // The first admin login is expected to fail because no default admin exists yet. The
            // login only succeeds after CreateDefaultAccount.
            Tap("Canvas/Admin/AdminLoginDefault", "Admin", "Wrong admin name or pin");
            Tap("Canvas/Admin/CreateDefaultAccount", "Admin", "Creating Default Admin was success:True");
            Tap("Canvas/Admin/AdminLoginDefault", "Admin", "success:True ");
            // The admin's sign-in keeps the player's token; an admin call swaps the admin's in.
            Assert.Equal(playerToken, JWTUtil.GetUserToken());
            // The status reads as "success:True <token>", so the second space-separated word is
            // taken as the admin token and made current.
            JWTUtil.SaveUserToken(UiHostFind("Canvas/Admin/Status").GetComponent<UnityEngine.UI.InputField>().text.Split(' ')[1]);
            UpdateSaveGameResponse patched = null;
            GameObject backend = UiHostFind("Backend");
            // The AdminService is built from the Backend object's own RequestHandler and
            // serializer. Its JSON patch replaces the player's save Increment with 7, and the
            // error callback fails the test.
            new AdminService(backend.GetComponent<RequestHandler>(), backend.GetComponent<ISerializer>()).UpdateValues("LocalData",
                new[] { new PatchObject { op = "replace", path = "/saveGame/Increment", value = 7 } }, playerId, r => patched = r, e => Assert.True(false, e.message));
            RunUntil(() => patched != null);
            Assert.True(patched.success);

            // A player signed in: the ban goes to the account whose token was current.
            JWTUtil.SaveUserToken(playerToken);
            // Loading shows Increment 7, which proves the admin patch reached the player's save.
            Tap("Canvas/SaveLoad/Load", "SaveLoad/Data", "Increment\\\":7");
            Tap("Canvas/Admin/BanUser", "Admin", "success:True True " + playerId);
            Assert.Equal(playerToken, JWTUtil.GetUserToken());
            Tap("Canvas/Admin/GetBannedUsers", "Admin", "success:True 1 " + playerId);
            Tap("Canvas/Admin/DeleteBan", "Admin", "success:True 1");
            Tap("Canvas/Admin/GetBannedUsers", "Admin", "success:True 0 ");
            // Logging in as a banned user is expected to be refused with "User is banned".
            Tap("Canvas/Admin/TestLoginBannedUser", "Admin", "Anmeldung wie erwartet fehlgeschlagen: User is banned");
        }

        [Fact]
        public void ScoresRanksMatchesAndChatMessagesGoThroughTheServer()
        {
            Open("BackendTestSaveLoad");
            RunUntil(() => JWTUtil.IsUsterTokenAvailable());
            string userId = JWTUtil.GetTokenData().userId;

            Tap("Canvas/Ranking/PostScore", "Ranking", "success:True score:");
            Tap("Canvas/Ranking/GetRanking", "Ranking", "success:True rank:1 league:1");
            Tap("Canvas/Ranking/GetLeaderboardWeek", "Ranking", userId);
            Tap("Canvas/MatchFinding/FindOpponentResponse", "MatchFinding", "No opponent found");
            Tap("Canvas/MatchManagement/SaveMatchInfo", "MatchManagement", "success:True challenger:" + userId);
            Tap("Canvas/MatchManagement/GetMatchInfos", "MatchManagement", "success:True matches:1");

            // Three registrations, two for de_de; the chat goes to the least busy server, this one.
            Assert.StartsWith("tapped", _host.Command("tap Canvas/Chat/Populate"));
            // Populate answers asynchronously, so the test polls until all three registrations
            // have printed.
            RunUntil(() => Regex.Matches(_host.Print(), "True locale:").Count == 3);
            Tap("Canvas/Chat/GetLocales", "Chat", "success:True\\n locale:de_de");
            // The printed status shows newlines as a literal backslash-n, so the pattern starts at
            // "n". Two matches are the two de_de registrations.
            Assert.Equal(2, Regex.Matches(_host.Print(), "n locale:de_de").Count);
            Tap("Canvas/Chat/Connect", "Chat", "1 user im chat");
            _host.Command("type Canvas/Chat/Message hello kingdom");
            Tap("Canvas/Chat/Send", "Chat", ": hello kingdom");
            Tap("Canvas/Chat/Disconnect", "Chat", "disconnected");
        }

        [Fact]
        public void TheConfigToolGetsDecryptsAndPushesANewConfigVersion()
        {
            Open("ConfigTool");
            Tap("Canvas/Alvario/Get", "Alvario/Result", "Get 1.0.0");
            Tap("Canvas/Alvario/Decrypt", "Alvario/Result", "Decrypt");
            // Decrypt writes a readable config.json, while config.cfg stays in its unreadable
            // form.
            Assert.Contains("\"configVersion\"", File.ReadAllText(Path.Combine(_dataPath, "config.json")));
            Assert.DoesNotContain("\"configVersion\"", File.ReadAllText(Path.Combine(_dataPath, "config.cfg")));

            _host.Command("type Canvas/Alvario/Increment 1");
            Tap("Canvas/Alvario/Push", "Alvario/Result", "Push 1.0.1");
            Tap("Canvas/Alvario/Get", "Alvario/Result", "Get 1.0.1");

            _host.Command("type Canvas/Alvario/Increment 9");
            // With Increment set to 9, Get fails with an HTTPError.
            Tap("Canvas/Alvario/Get", "Alvario/Result", "HTTPError");

            // The older backend: nothing pushed yet; Push sends config.cfg (now 1.0.1) as version 1
            // (the Version text), the panel turns green, and the backend gives that config back.
            var backend = UiHostFind("TeldatorBackend").GetComponent<Teldator.Backend.Backend>();
            // Nothing has been pushed to the older backend yet, so its config request does not
            // succeed.
            Assert.False(GetConfig(backend).IsSuccess);
            var panel = UiHostFind("Canvas/Teldator").GetComponent<UnityEngine.UI.Image>();
            Assert.StartsWith("tapped", _host.Command("tap Canvas/Teldator/Push"));
            // The panel turns green when the push is done. On a timeout, the message reports the
            // colour it shows instead.
            RunUntil(() => panel.color == Color.green, () => "Teldator/Push shows " + panel.color);
            var got = GetConfig(backend);
            Assert.True(got.IsSuccess);
            var serializer = UiHostFind("PushConfig").GetComponent<SerializationService>();
            Assert.Equal("1.0.1", serializer.Deserialize<Teldator.Config.Config>(got.Config).ConfigVersion.ToString());
        }

        /// <summary>
        /// This collects either the response or the error through the callbacks and waits for one
        /// of them. It fails only on an error, so a response with IsSuccess false is still
        /// returned, as the test before the push needs.
        /// </summary>
        private Teldator.Backend.Response.GetConfigResponse GetConfig(Teldator.Backend.Backend backend)
        {
            Teldator.Backend.Response.GetConfigResponse got = null;
            string error = null;
            backend.GetConfig(false, r => got = r, e => error = e.ToString());
            RunUntil(() => got != null || error != null);
            Assert.Null(error);
            return got;
        }

        private void Open(string scene)
        {
            // The start reply must match exactly, so the host must report only the requested scene
            // as loaded.
            Assert.Equal("started; scenes " + scene, _host.Command("start " + scene));
        }

        /// <summary>Taps the button, then runs the game until the panel's status line shows the text.</summary>
        private void Tap(string button, string panel, string shows)
        {
            Assert.StartsWith("tapped", _host.Command("tap " + button));
            string line = null;
            RunUntil(() =>
            {
                // A panel name with a slash is the field itself, for example
                // "Canvas/Alvario/Result:". A plain name such as "Auth" reads
                // "Canvas/Auth/Status:". The last line seen is kept for the failure message.
                line = _host.Print().Split('\n').FirstOrDefault(l => l.StartsWith("Canvas/" + panel + (panel.Contains("/") ? ":" : "/Status:")));
                return line != null && line.Contains(shows);
            }, () => button + " shows " + line);
        }

        private static GameObject UiHostFind(string path)
        {
            return UnityEngine.EventSystems.UiHost.Find(path);
        }

        /// <summary>
        /// The condition is checked before each frame, so the method returns at once if it already
        /// holds. Each turn steps one frame and sleeps 10 ms, giving the save and load threads time
        /// to answer. The failure text is built only on timeout.
        /// </summary>
        private void RunUntil(Func<bool> done, Func<string> what = null)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), what == null ? "no answer" : what());
                _host.Frames(GameHost.FrameTime, null);
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            _host.Stop();
            // The web host mapping is reset to null so it does not carry into the next test.
            WebHostMap.Set(null);
            try
            {
                // An IOException while deleting is swallowed, so a leftover file does not fail the
                // test, but other exceptions still propagate.
                Directory.Delete(_dataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
