/*
 * Plays login flows across devices that share one server: each device is a GameHost on its own
 * folder under a shared temporary root, started, quit and stopped in turn, and PlayerPrefs are
 * read for the user id and PIN it stored. The constructor resets the engine and creates the server
 * once per test; Dispose stops host and server and clears static settings. A Google Play cloud
 * save is modelled by copying one device's SavedGames folder into another's before it starts
 * again. Waits use RunUntil, which runs frames until a condition holds or 30 seconds of real time
 * pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ElleLin;
using ElleLin.Backend;
using Host;
using ServerStandIn;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// Logging in with user id and PIN on the account screen and through the Google Play
    /// account, as a player does on a second device: the side menu, the account screen, the
    /// popups, the restart.
    /// </summary>
    public class LoginJobTests : IDisposable
    {
        /// <summary>
        /// Prefix of the account screen's elements under the side menu.
        /// </summary>
        private const string Screen = "SideMenu/Screens/ViewAccountScreen(Clone)/";

        private readonly string _root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "login-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        /// <summary>
        /// Replaced by each Open, so it is not readonly; Dispose stops only the latest host.
        /// </summary>
        private GameHost _host;

        public LoginJobTests()
        {
            Engine.Reset();
            // One server for all devices of a test, so every host sees the same accounts.
            _server = GameHost.NewServer(0, GameHost.DefaultAssetsFolder);
        }

        [Fact]
        public void TheRightPinSwitchesToThatPlayerAfterARestartAndAWrongPinShowsTheFailedPopup()
        {
            Open("phone");
            string phoneUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            int phonePin = PlayerPrefs.GetInt(BackendUserService.USER_PIN_PLAYERPREF_KEY);
            DiContainer town = TownContainer();
            // 23 added to the start 100 gives the 123 that the phone's player shows after the
            // switch below.
            town.Resolve<SoftCurrencyService>().AddCurrency(town.Resolve<TownData>(), SoftCurrency.Money, 23);
            // Quit, then Stop, ends the phone's session before the tablet opens.
            _host.Command("quit");
            _host.Stop();

            Open("tablet");
            string tabletUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            // The tablet, on its own folder, gets a new user.
            Assert.NotEqual(phoneUser, tabletUser);
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("tap SideMenu/AccountButton");
            // The account screen is ready once it shows the tablet's own id.
            RunUntil(() => _host.Print().Contains(Screen + "UserId/DisplayText: text \"" + tabletUser + "\""));
            // The change is confirmed with OK before the id and PIN are typed.
            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("AccountChangeUserPopup(Clone)/OkButton: button");
            _host.Command("tap AccountChangeUserPopup(Clone)/OkButton");

            _host.Command("type " + Screen + "UserId/Input " + phoneUser);
            // phonePin + 1 never equals the stored PIN, so this login must fail.
            _host.Command("type " + Screen + "UserPin/Input " + (phonePin + 1));
            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("LoginServiceFailedPopup(Clone)/_okButton: button");
            _host.Command("tap LoginServiceFailedPopup(Clone)/_okButton");
            // A failed login keeps the tablet's user in PlayerPrefs.
            Assert.Equal(tabletUser, PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY));

            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("AccountChangeUserPopup(Clone)/OkButton: button");
            _host.Command("tap AccountChangeUserPopup(Clone)/OkButton");
            _host.Command("type " + Screen + "UserId/Input " + phoneUser);
            _host.Command("type " + Screen + "UserPin/Input " + phonePin);
            _host.Command("tap " + Screen + "ChangeUserButton");
            // With the right PIN the game asks to restart.
            WaitFor("LoginServiceRestartPopup(Clone)/_restartButton: button");
            _host.Command("tap LoginServiceRestartPopup(Clone)/_restartButton");

            // The game starts again as the phone's player, with the phone's save.
            WaitFor("DeviceMismatchPopup(Clone)/OkButton: button");
            // After the restart both PlayerPrefs and the resolved BackendUser hold the phone's
            // user.
            Assert.Equal(phoneUser, PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY));
            Assert.Equal(phoneUser, ProjectContext.Instance.Container.Resolve<BackendUser>().UserId);
            RunUntil(() => _host.Print().Contains("Canvas/TownHeader/_moneyText: text \"123\""));
        }

        [Fact]
        public void GooglePlaySignInLinksTheAccountAndAnotherDeviceSwitchesToItAfterAsking()
        {
            Open("phone");
            string phoneUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            SignInToGooglePlay();
            // Waits until the phone's saved-game file holds its user id.
            RunUntil(() => CloudUser("phone") == phoneUser);
            _host.Command("quit");
            _host.Stop();

            // The tablet starts with the phone's saved games, so its signed-in account points to
            // the phone's user.
            OpenWithTheCloudOf("tablet", "phone");
            SignInToGooglePlay();
            // The accounts differ, so the game asks whether to switch.
            WaitFor("SocialSaveAccountChangeUserPopup(Clone)/OkButton: button");
            _host.Command("tap SocialSaveAccountChangeUserPopup(Clone)/OkButton");

            WaitFor("DeviceMismatchPopup(Clone)/OkButton: button");
            Assert.Equal(phoneUser, ProjectContext.Instance.Container.Resolve<BackendUser>().UserId);
            // Signed in again after the restart: the accounts agree, nothing more is asked.
            _host.Command("wait 2");
            Assert.DoesNotContain("SocialSaveAccountChangeUserPopup", _host.Print());
            // The tablet's saved game now holds the phone's id.
            Assert.Equal(phoneUser, CloudUser("tablet"));
        }

        [Fact]
        public void DecliningTheGooglePlayAccountKeepsThisOneAndLinksItInstead()
        {
            Open("phone");
            SignInToGooglePlay();
            RunUntil(() => CloudUser("phone") != null);
            _host.Command("quit");
            _host.Stop();

            OpenWithTheCloudOf("tablet", "phone");
            string tabletUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            SignInToGooglePlay();
            WaitFor("SocialSaveAccountChangeUserPopup(Clone)/CloseButton: button");
            // Closing the popup declines the switch.
            _host.Command("tap SocialSaveAccountChangeUserPopup(Clone)/CloseButton");

            // The tablet's own id is written to its saved game instead.
            RunUntil(() => CloudUser("tablet") == tabletUser);
            Assert.Equal(tabletUser, ProjectContext.Instance.Container.Resolve<BackendUser>().UserId);
            Assert.Contains("TownView", _host.Scenes());
        }

        /// <summary>The sign-in button of the achievements screen.</summary>
        private void SignInToGooglePlay()
        {
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("tap SideMenu/AchievementButton");
            WaitFor("ViewAchievementsScreen(Clone)/SignInOut/SignInOutButton: button");
            Assert.StartsWith("tapped", _host.Command("tap SideMenu/Screens/ViewAchievementsScreen(Clone)/SignInOut/SignInOutButton"));
        }

        /// <summary>A second device of the same Google account: its saved games come from the cloud (the first device's folder).</summary>
        private void OpenWithTheCloudOf(string device, string other)
        {
            Open(device);
            _host.Command("quit");
            _host.Stop();
            // Source and target are the SavedGames folders of the two devices under the shared
            // root.
            string cloud = System.IO.Path.Combine(_root, other, "SavedGames");
            string copy = System.IO.Path.Combine(_root, device, "SavedGames");
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(cloud))
            {
                // Overwrites any file the device's own first start wrote.
                File.Copy(file, System.IO.Path.Combine(copy, System.IO.Path.GetFileName(file)), true);
            }
            // A second start, so the copied saves are read from its folder.
            Open(device);
        }

        /// <summary>The backend user id kept in the device's Google Play saved game; null when none.</summary>
        private string CloudUser(string device)
        {
            string file = System.IO.Path.Combine(_root, device, "SavedGames", GooglePlaySocialBackendUserSaver.SAVE_FILE_NAME + ".bin");
            // The file is parsed as JSON and its UserId value returned.
            return File.Exists(file) ? (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["UserId"] : null;
        }

        private void Open(string device)
        {
            // A new app process: the platform's sign-in of an earlier one is gone.
            Social.Active = null;
            // Each device gets its own folder under the root but the same server.
            _host = new GameHost(System.IO.Path.Combine(_root, device), _server);
            _host.Start();
            Assert.Contains("TownView", _host.Scenes());
        }

        private static DiContainer TownContainer()
        {
            return SceneContainer("TownView");
        }

        private static DiContainer SceneContainer(string sceneName)
        {
            // Returns null instead of throwing when no loaded scene has that name.
            foreach (SceneContext context in UnityEngine.Object.FindObjectsOfType<SceneContext>())
            {
                if (context.gameObject.scene.name == sceneName)
                {
                    return context.Container;
                }
            }
            return null;
        }

        /// <summary>Runs the game until the screen shows the text, then a second more, as a player looks before tapping.</summary>
        private void WaitFor(string shown)
        {
            RunUntil(() => _host.Print().Contains(shown));
            _host.Command("wait 1");
        }

        private void RunUntil(Func<bool> done)
        {
            // Elapsed wall-clock time bounds the loop; on timeout the failure message holds the
            // current screen.
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "the game did not get there:\n" + _host.Print());
                _host.Frames(GameHost.FrameTime, null);
                // Each pass runs one frame, then sleeps 10 ms.
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            // Null if the test failed before any Open.
            if (_host != null)
            {
                _host.Stop();
            }
            // Engine, Social.Active and WebHostMap are static and outlive this instance, so they
            // are reset here.
            Engine.Reset();
            Social.Active = null;
            _server.Stop();
            WebHostMap.Set(null);
            // An IOException from deleting the root is caught, so it does not fail the test.
            try
            {
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
