/*
 * Runs the game host with its real scenes and installers against a local server, one instance per
 * test, and drives it with text commands such as tap, wait, pause and quit. Each test checks that
 * a save arrived by fetching the player's stored save from the server and reading its Increment or
 * its town money. The constructor resets the engine and creates the server, Open starts a host in
 * a subfolder of the temp root, and RunUntil advances frames until a condition holds. Dispose
 * stops the host and the server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Alvario.Modules.ChecksumChecker;
using Alvario.Modules.Core;
using Alvario.Modules.SaveLoad;
using BackendService;
using ElleLin;
using ElleLin.Backend;
using Host;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using Teldator.Config;
using UnityEngine.Networking;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// Saves through the host's scenes and the real installers: to the server stand-in
    /// on pause, quit and the silent-save triggers; the save-failed popup; the device-mismatch popup
    /// at start; the local save with its backup and the Alvario save module with its checksum.
    /// </summary>
    public class SaveJobTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per test instance keeps runs apart, and each device name becomes a
        /// subfolder, so "phone" and "tablet" keep separate data.
        /// </summary>
        private readonly string _root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "save-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        /// <summary>
        /// Open replaces this host, so only the last one is stopped in Dispose; the mismatch test
        /// stops the first host itself.
        /// </summary>
        private GameHost _host;

        public SaveJobTests()
        {
            // Clears engine state left by an earlier test before the server is created.
            Engine.Reset();
            // One server per test, kept across Open calls, so a second host on the same account
            // sees what the first saved.
            _server = GameHost.NewServer(0, GameHost.DefaultAssetsFolder);
        }

        [Fact]
        public void TheStartAndAPauseSendTheGameToTheServer()
        {
            Open("device");
            // MoneyOnServer gives -1 until any save exists, so this waits for the first save
            // holding the starting 100.
            RunUntil(() => MoneyOnServer() == 100, "no save on the start");
            _host.Command("tap FarmTutorial");
            _host.Command("wait 1");
            _host.Command("tap Canvas/BuildProducer/Panel/_buildButton");

            _host.Command("pause");
            _host.Command("resume");

            // The building spends 30 of the 100, and the pause is what sends 70 to the server.
            RunUntil(() => MoneyOnServer() == 70);
        }

        [Fact]
        public void AFailedSaveShowsThePopupAndTryingAgainSavesOnceTheServerAnswers()
        {
                        Open("device");
            // Read while the server still answers; with it stopped the increment cannot rise until
            // Start.
            int before = IncrementOnServer();
            _server.Stop();

            // What the kingdom button does before it leaves the town.
            Main().Resolve<DataSaveHandler>().Save(false);
            RunUntil(() => _host.Print().Contains("SaveFailedPopup(Clone)/TryAgainButton: button"));
            _host.Command("wait 1");

            _server.Start();
            // The server is already running again, so the retry can succeed; a landed tap returns
            // text starting with "tapped".
            Assert.StartsWith("tapped", _host.Command("tap SaveFailedPopup(Clone)/TryAgainButton"));
            RunUntil(() => IncrementOnServer() > before, "no save after trying again");
            RunUntil(() => !_host.Print().Contains("SaveFailedPopup"), "the popup stays");
        }

        [Fact]
        public void SilentSavesFollowTheTimerRewardsAndListedTutorialStepsButNeverComeCloserThanTheMinimum()
        {
            Open("device");
            ConfigService config = Main().Resolve<ConfigService>();
            var messages = Main().Resolve<CalraNex.MessagingService>();
            // The start saves the game (SaveOnLoad); a save restarts the interval.
            int saves = NextSave(0);
            _host.Command("wait 1");

            // Within the minimum time a listed step and a reward are dropped, and an unlisted step
            // never saves.
            messages.Broadcast(TutorialEvents.TutorialStepFinished.ToString(), new TutorialData(config.TutorialIdsAfterWhichToSave[0]));
            Main().Resolve<RewardService>().ClaimReward(new RewardConfig());
            messages.Broadcast(TutorialEvents.TutorialStepFinished.ToString(), new TutorialData("NotAListedStep"));
            _host.Command("wait 2");
            // An unchanged increment shows that none of the three triggers reached the server
            // within the minimum time.
            Assert.Equal(saves, IncrementOnServer());

            // Once the minimum has passed, an unlisted step still does not save, while the reward
            // below does.
            _host.Command("wait " + config.MinTimeBetweenSaves);
            messages.Broadcast(TutorialEvents.TutorialStepFinished.ToString(), new TutorialData("NotAListedStep"));
            _host.Command("wait 1");
            Assert.Equal(saves, IncrementOnServer());
            Main().Resolve<RewardService>().ClaimReward(new RewardConfig());
            saves = NextSave(saves);
            // The reward save restarted the interval, so the listed step needs another minimum
            // wait before it saves.
            _host.Command("wait " + config.MinTimeBetweenSaves);
            messages.Broadcast(TutorialEvents.TutorialStepFinished.ToString(), new TutorialData(config.TutorialIdsAfterWhichToSave[0]));
            saves = NextSave(saves);

            // The timer saves on its own once the maximum time has passed.
            _host.Command("wait " + (config.MaxTimeBetweenSaves + 1));
            NextSave(saves);
        }

        [Fact]
        public void AnExpiredTokenSignsInAgainAndTheSaveGoesThrough()
        {
            // The 2.5 second sleep below outlasts this 2 second lifetime, so the save starts with
            // an expired token.
            _server.TokenLifetime = TimeSpan.FromSeconds(2);
            Open("device");
            int before = IncrementOnServer();
            Thread.Sleep(2500);

            Main().Resolve<DataSaveHandler>().Save(false);

            RunUntil(() => IncrementOnServer() > before);
            Assert.DoesNotContain("SaveFailedPopup", _host.Print());
        }

        [Fact]
        public void ASaveLastWrittenByAnotherDeviceLoadsWithTheMismatchPopup()
        {
            Open("phone");
            // Adds 23 to the starting 100; the tablet must show 123, the phone's save.
            Town().Resolve<SoftCurrencyService>().AddCurrency(Town().Resolve<TownData>(), SoftCurrency.Money, 23);
            Assert.DoesNotContain("DeviceMismatchPopup", _host.Print());
            // Quit is a save trigger, so the 23 reaches the server before the host stops.
            _host.Command("quit");
            _host.Stop();
            // The same account on a tablet: its data folder has its own device id.
            Directory.CreateDirectory(System.IO.Path.Combine(_root, "tablet"));
            // Only the prefs are copied, carrying the sign-in to the second folder.
            File.Copy(System.IO.Path.Combine(_root, "phone", "PlayerPrefs.json"), System.IO.Path.Combine(_root, "tablet", "PlayerPrefs.json"));

            Open("tablet");

            string screen = _host.Print();
            Assert.Contains("DeviceMismatchPopup(Clone)/OkButton: button", screen);
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"123\"", screen);
            _host.Command("wait 1");
            _host.Command("tap DeviceMismatchPopup(Clone)/OkButton");
            RunUntil(() => !_host.Print().Contains("DeviceMismatchPopup"));
            // Tapping OK also clears the pending mismatch flag on the project-wide service.
            Assert.False(ProjectContext.Instance.Container.Resolve<RemoteSaveLoadService>().HasUnhandledDeviceMismatchMessages);
        }

        [Fact]
        public void TheLocalSaveFallsBackToItsBackupCopyWhenTheFileIsSpoilt()
        {
            Open("device");
            var saveLoad = ProjectContext.Instance.Container.Resolve<SaveLoadService>();
            saveLoad.Set(7, "Level");
            saveLoad.Save(true);
            saveLoad.Set(8, "Level");
            // After this Load reads back 8, yet "Level" does not appear in the text of
            // LocalData.json.
            saveLoad.Save(false);
            saveLoad.Load();
            Assert.Equal(8, saveLoad.Get<int>("Level"));
            Assert.DoesNotContain("Level", File.ReadAllText(System.IO.Path.Combine(_root, "device", "LocalData.json")));

            File.WriteAllText(System.IO.Path.Combine(_root, "device", "LocalData.json"), "spoilt");
            // The spoilt file fails to load, so the value kept by Save(true), 7, comes back.
            saveLoad.Load();

            Assert.Equal(7, saveLoad.Get<int>("Level"));
            // A key never set reads as the default int, 0.
            Assert.Equal(0, saveLoad.Get<int>("NeverSaved"));
        }

        [Fact]
        public void TheAlvarioSaveModuleLoadsItsBackupWhenTheFileChangedOutsideASave()
        {
            Open("device");
            // Puts a fresh checker this test can reach in place of whatever is registered; the
            // last line unregisters it again.
            ModuleManager.UnregisterModule<IChecksumCheckerModule>();
            var checker = new ChecksumCheckerModule();
            ModuleManager.RegisterModule<IChecksumCheckerModule>(checker);
            var module = new SaveLoadAndBackup("progress.sav", "progress.bak");
            module.Load();
            module.Set("Gold", 10);
            module.Save();
            // A second instance on the same files shows that the 10 reached disk.
            var reloaded = new SaveLoadAndBackup("progress.sav", "progress.bak");
            reloaded.Load();
            Assert.Equal(10, reloaded.Get<int>("Gold"));
            string file = System.IO.Path.Combine(_root, "device", "progress.sav");
            // The hash is taken from the file as the save left it, so the first check passes.
            checker.AddHashForFile("save", file, "MD5");
            Assert.True(checker.CheckFile(file, file));

            // Edited by hand: the checksum kept at the last save no longer matches.
            File.WriteAllText(file, File.ReadAllText(file).Replace("10", "99999"));
            Assert.False(checker.CheckFile(file, file));
            var cheated = new SaveLoadAndBackup("progress.sav", "progress.bak");
            cheated.Load();

            // The edited file is rejected and the value comes from progress.bak.
            Assert.Equal(10, cheated.Get<int>("Gold"));
            ModuleManager.UnregisterModule<IChecksumCheckerModule>();
        }

        private void Open(string device)
        {
            _host = new GameHost(System.IO.Path.Combine(_root, device), _server);
            _host.Start();
            Assert.Contains("TownView", _host.Scenes());
        }

        private int NextSave(int saves)
        {
            // Reads once more after the loop, so the result can exceed saves + 1 if several saves
            // landed.
            RunUntil(() => IncrementOnServer() > saves);
            return IncrementOnServer();
        }

        private void RunUntil(Func<bool> done, string what = "the game did not get there")
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                // Gives up after 20 seconds and adds the host's screen printout to the failure.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), what + ":\n" + _host.Print());
                _host.Frames(GameHost.FrameTime, null);
                // The short sleep leaves time for the server and network threads between frames.
                Thread.Sleep(10);
            }
        }

        private static DiContainer Town()
        {
            return SceneContainer("TownView");
        }

        private static DiContainer Main()
        {
            return SceneContainer("Main");
        }

        private static DiContainer SceneContainer(string sceneName)
        {
            // Single throws unless exactly one loaded SceneContext belongs to the named scene.
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        /// <summary>The save the server holds for the signed-in player, read as another client would.</summary>
        private JObject SaveOnServer()
        {
            using (var web = new WebClient())
            {
                // Uses the token the game signed in with, so it reads that same player's save.
                web.Headers["Authorization"] = "Bearer " + JWTUtil.GetUserToken();
                web.Headers["X-Original-Host"] = "game-server.example";
                try
                {
                    return (JObject)JObject.Parse(web.DownloadString(_server.BaseUrl + "/savegame?key=LocalData"))["saveGame"];
                }
                catch (WebException)
                {
                    // An error status or a stopped server gives null, which callers turn into 0 or
                    // -1.
                    return null;
                }
            }
        }

        private int IncrementOnServer()
        {
            JObject save = SaveOnServer();
            // No save counts as 0, which lets NextSave(0) wait for the first save.
            return save == null ? 0 : (int)save["Increment"];
        }

        private double MoneyOnServer()
        {
            JObject save = SaveOnServer();
            if (save == null)
            {
                return -1;
            }
            // TownDatas is stored as a JSON string inside Values, so it is parsed a second time.
            JObject towns = JObject.Parse((string)save["Values"]["TownDatas"]);
            return (double)towns["GrasRegion"]["GrasSettingTown1"]["Currencies"]["Money"];
        }

        /// <summary>
        /// Stops the host before resetting the engine, then the server, and clears the web host map
        /// for the next test.
        /// </summary>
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
                // A file still held open must not fail the test, so an IOException here is
                // ignored.
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
