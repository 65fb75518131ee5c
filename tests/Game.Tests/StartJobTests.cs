using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using ElleLin;
using Host;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// The config and the start of a session through the host's scenes: the config
    /// from the server stand-in and its encrypted cache, the upgrade and try-again views, the kingdom
    /// built on the first start and the view restored on the next.
    /// </summary>
    public class StartJobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder and no
        /// cached config carries over.
        /// </summary>
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "start-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _assets = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        private StandInServer _server;
        private GameHost _host;

        public StartJobTests()
        {
            Engine.Reset();
        }

        [Fact]
        public void TheConfigComesFromTheServerAndIsCachedEncrypted()
        {
            _host = new GameHost(_dataPath);
            _host.Start();

            // The cache file must exist, but it must not hold a config key or field name as plain
            // text.
            string cache = System.IO.Path.Combine(_dataPath, "config.cfg");
            Assert.True(File.Exists(cache));
            string text = File.ReadAllText(cache);
            Assert.DoesNotContain("GrasSettingTown1", text);
            Assert.DoesNotContain("startMoney", text);
            var config = SceneContainer("Main").Resolve<Teldator.Config.ConfigService>();
            // The value read through the Main scene's container shows that the config was loaded
            // and parsed.
            Assert.Equal(100, config.Config.Kingdom["1"]["GrasSettingTown1"].Template.StartMoney);
        }

        [Fact]
        public void AConfigNewerThanTheAppAsksForTheUpgradeWhoseButtonOpensTheMarket()
        {
            JObject config = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(_assets, "Config", "config.json")));
            // Raising the minor config version makes the served config newer than the app.
            config["configVersion"]["minor"] = 1;
            string file = System.IO.Path.Combine(Directory.CreateDirectory(_dataPath).FullName, "newer.json");
            File.WriteAllText(file, config.ToString());
            _server = new StandInServer(0, file, System.IO.Path.Combine(_assets, "Translations"));
            _host = new GameHost(_dataPath, _server);
            // Cleared so the check below sees only the URL opened by the tap.
            Application.LastOpenedUrl = null;

            _host.Start(3f);

            Assert.Equal("Boot", _host.Scenes());
            string screen = _host.Print();
            Assert.Contains("Canvas/PleaseUpgradeView/UpgradeButton: button interactable", screen);
            Assert.Equal("tapped Canvas/PleaseUpgradeView/UpgradeButton", _host.Command("tap Canvas/PleaseUpgradeView/UpgradeButton"));
            Assert.StartsWith("market://details?id=", Application.LastOpenedUrl);
            // No cache is written while the app is asking for an upgrade.
            Assert.False(File.Exists(System.IO.Path.Combine(_dataPath, "config.cfg")));
        }

        [Fact]
        public void WithNoConfigTheTryAgainViewShowsAndTheGameGoesOnOnceTheConfigIsServed()
        {
            // none.json is never created, so this server has no config to serve.
            _server = new StandInServer(0, System.IO.Path.Combine(_dataPath, "none.json"), System.IO.Path.Combine(_assets, "Translations"));
            _host = new GameHost(_dataPath, _server);

            _host.Start(2f);

            Assert.Equal("Boot", _host.Scenes());
            Assert.True(UnityEngine.EventSystems.UiHost.Find("Canvas/TryAgainView").activeInHierarchy);
            using (var web = new WebClient())
            {
                // Importing the config through the server's endpoint makes it available while the
                // host keeps running.
                web.UploadValues(_server.BaseUrl + "/api/project/config/import/json", new NameValueCollection
                {
                    { "configName", "Config" },
                    { "data", File.ReadAllText(System.IO.Path.Combine(_assets, "Config", "config.json")) },
                    { "versionNumber", "1.0.0" }
                });
            }
            // Polls up to 100 times, 0.5 s of frames each, and stops once the town layout scene is
            // loaded. The 20 ms sleep gives the server's reply real time to arrive.
            for (int i = 0; i < 100 && !_host.Scenes().Contains("GrasSettingTownLayout"); i++)
            {
                _host.Frames(0.5f, null);
                System.Threading.Thread.Sleep(20);
            }

            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"100\"", _host.Print());
        }

        [Fact]
        public void AFirstStartWithTheServerDownShowsTheTryAgainView()
        {
            // Starting and then stopping a server yields a port that nothing listens on; the host
            // gets only that port.
            _server = GameHost.NewServer(0, _assets);
            _server.Start();
            _server.Stop();
            _host = new GameHost(_dataPath, null, null, _server.Port);

            // The 10-second budget lets the request to the dead port fail, so the try-again view
            // shows.
            _host.Start(10f);

            Assert.Equal("Boot", _host.Scenes());
            Assert.True(UnityEngine.EventSystems.UiHost.Find("Canvas/TryAgainView").activeInHierarchy);
        }

        [Fact]
        public void WithTheServerDownTheNextStartLoadsTheCachedConfigAndTriesAgainUntilTheServerIsBack()
        {
            // The first start writes the cache. Quitting and stopping the server prepare a restart
            // with no server.
            _host = new GameHost(_dataPath);
            _host.Start();
            _host.Command("quit");
            _host.Server.Stop();

            // With the server stopped, the host stays in Boot, yet the config comes from the
            // cache. The try-again view still shows.
            Assert.Equal("started; scenes Boot", _host.Command("start"));
            Assert.True(UnityEngine.Object.FindObjectOfType<ConfigLoader>().IsConfigLoaded);
            Assert.True(UnityEngine.EventSystems.UiHost.Find("Canvas/TryAgainView").activeInHierarchy);
            // The same server restarts, and the polling loop below waits for the game to go past
            // Boot.
            _host.Server.Start();
            for (int i = 0; i < 100 && !_host.Scenes().Contains("GrasSettingTownLayout"); i++)
            {
                _host.Frames(0.5f, null);
                System.Threading.Thread.Sleep(20);
            }

            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
        }

        [Fact]
        public void AFirstStartBuildsTheKingdomAndTheNextStartRestoresTheMap()
        {
            _host = new GameHost(_dataPath);
            _host.Start();

            KingdomData kingdom = SceneContainer("Main").Resolve<KingdomDataRepository>().Data;
            RegionData region = kingdom.GetRegionDataOfType(RegionName.GrasRegion);
            TownData first = region.GetTownDataOfLocation("GrasSettingTown1");
            TownData second = region.GetTownDataOfLocation("GrasSettingTown2");
            // Only the first town is built on a first start, and it begins at level 0.
            Assert.True(first.TownBuildData.Built);
            Assert.False(second.TownBuildData.Built);
            Assert.Equal(0, first.Level);
            Assert.Equal(0, first.GetProducerDataOfLocation(ProducerType.FarmTutorial).OutputLevel);
            Assert.NotNull(second.GetProducerDataOfLocation(ProducerType.Woodcutter));
            Assert.NotNull(kingdom.TradeNetwork.GetRoad("GrasSettingTown1", "GrasSettingTown2"));
            Assert.Equal("GrasSettingTown1", SceneContainer("TownView").Resolve<TownData>().LocationID);

            // Each tap dismisses the tutorial note or a popup in turn. A second of frames lets the
            // next one appear. The last tap opens the world map.
            foreach (string path in new[] { "Canvas/Notifications/_container/TutorialNotification(Clone)/_button", "WelcomePopup(Clone)/_backgroundButton", "RatingPopup(Clone)/_laterButton", "BuildChurchPopup(Clone)/_backgroundButton", "PromoPopup(Clone)/closeButton", "SideMenu/WorldMapButton" })
            {
                Assert.Equal("tapped " + path, _host.Command("tap " + path));
                _host.Frames(1f, null);
            }
            // Three more seconds let the region scenes finish loading.
            _host.Frames(3f, null);
            Assert.Equal("Main, RegionView, MainRegion", _host.Scenes());
            _host.Command("quit");
            // The restart must bring back the region view that was left open, not the town view.
            _host.Command("start");

            Assert.Equal("Main, RegionView, MainRegion", _host.Scenes());
            Assert.Contains("GrasSettingTown1/Built/_enterTownButton: button interactable", _host.Print());
        }

        /// <summary>
        /// Finds the scene context whose scene has the given name. Single throws if there is none
        /// or more than one.
        /// </summary>
        private static DiContainer SceneContainer(string sceneName)
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        /// <summary>
        /// Stops the host before its server, resets the engine, then deletes the data folder and
        /// everything in it.
        /// </summary>
        public void Dispose()
        {
            // The null checks cover tests that never set _host or _server.
            if (_host != null)
            {
                _host.Stop();
            }
            if (_server != null)
            {
                _server.Stop();
            }
            Engine.Reset();
            if (Directory.Exists(_dataPath))
            {
                Directory.Delete(_dataPath, true);
            }
        }
    }
}
