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
    /// Logging in with user id and PIN on the account screen (J37), as a player does on a second
    /// device: the side menu, the account screen, its popups, the restart.
    /// </summary>
    public class LoginJobTests : IDisposable
    {
        private const string Screen = "SideMenu/Screens/ViewAccountScreen(Clone)/";

        private readonly string _root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "login-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private GameHost _host;

        public LoginJobTests()
        {
            Engine.Reset();
            _server = GameHost.NewServer(0, GameHost.DefaultAssetsFolder);
        }

        [Fact]
        public void TheRightPinSwitchesToThatPlayerAfterARestartAndAWrongPinShowsTheFailedPopup()
        {
            Open("phone");
            string phoneUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            int phonePin = PlayerPrefs.GetInt(BackendUserService.USER_PIN_PLAYERPREF_KEY);
            DiContainer town = TownContainer();
            town.Resolve<SoftCurrencyService>().AddCurrency(town.Resolve<TownData>(), SoftCurrency.Money, 23);
            _host.Command("quit");
            _host.Stop();

            Open("tablet");
            string tabletUser = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            Assert.NotEqual(phoneUser, tabletUser);
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("tap SideMenu/AccountButton");
            RunUntil(() => _host.Print().Contains(Screen + "UserId/DisplayText: text \"" + tabletUser + "\""));
            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("AccountChangeUserPopup(Clone)/OkButton: button");
            _host.Command("tap AccountChangeUserPopup(Clone)/OkButton");

            _host.Command("type " + Screen + "UserId/Input " + phoneUser);
            _host.Command("type " + Screen + "UserPin/Input " + (phonePin + 1));
            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("LoginServiceFailedPopup(Clone)/_okButton: button");
            _host.Command("tap LoginServiceFailedPopup(Clone)/_okButton");
            Assert.Equal(tabletUser, PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY));

            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("AccountChangeUserPopup(Clone)/OkButton: button");
            _host.Command("tap AccountChangeUserPopup(Clone)/OkButton");
            _host.Command("type " + Screen + "UserId/Input " + phoneUser);
            _host.Command("type " + Screen + "UserPin/Input " + phonePin);
            _host.Command("tap " + Screen + "ChangeUserButton");
            WaitFor("LoginServiceRestartPopup(Clone)/_restartButton: button");
            _host.Command("tap LoginServiceRestartPopup(Clone)/_restartButton");

            // The game starts again as the phone's player, with the phone's save.
            WaitFor("DeviceMismatchPopup(Clone)/OkButton: button");
            Assert.Equal(phoneUser, PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY));
            Assert.Equal(phoneUser, ProjectContext.Instance.Container.Resolve<BackendUser>().UserId);
            RunUntil(() => _host.Print().Contains("Canvas/TownHeader/_moneyText: text \"123\""));
        }

        private void Open(string device)
        {
            _host = new GameHost(System.IO.Path.Combine(_root, device), _server);
            _host.Start();
            Assert.Contains("TownView", _host.Scenes());
        }

        private static DiContainer TownContainer()
        {
            foreach (SceneContext context in UnityEngine.Object.FindObjectsOfType<SceneContext>())
            {
                if (context.gameObject.scene.name == "TownView")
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
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "the game did not get there:\n" + _host.Print());
                _host.Frames(GameHost.FrameTime, null);
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            if (_host != null)
            {
                _host.Stop();
            }
            Engine.Reset();
            _server.Stop();
            WebHostMap.Set(null);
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
