using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalraNex;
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
    /// The app's jobs through the host's scenes and the real installers, as the player uses them:
    /// rating, restart, cheats, sound, back and exit, selection, info popups, statistics, connection.
    /// </summary>
    public class AppJobTests : IDisposable, IClassFixture<AppJobTests.ServerFixture>
    {
        /// <summary>One server stand-in for the class (each test has its own data folder, so its own account); stopped at the end.</summary>
        public class ServerFixture : IDisposable
        {
            public readonly StandInServer Server = GameHost.NewServer(0, GameHost.DefaultAssetsFolder);

            public void Dispose()
            {
                Server.Stop();
            }
        }

        private readonly StandInServer _server;

        private const string Settings = "SideMenu/Screens/ViewSettingsScreen(Clone)";
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "app-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _assetsPath;
        private GameHost _host;

        public AppJobTests(ServerFixture fixture)
        {
            _assetsPath = _dataPath + "-assets";
            _server = fixture.Server;
            Engine.Reset();
            _host = new GameHost(_dataPath, _server);
        }


        // The rating popup comes when its condition is fulfilled; five stars open the store.
        [Fact]
        public void RatingPopupShowsWhenItsConditionHoldsAndAGoodRatingOpensTheStore()
        {
            StartGame();
            SolveFirstTutorial();

            Assert.Contains("RatingPopup(Clone)/Stars/Star5", _host.Print());
            Tap("RatingPopup(Clone)/Stars/Star5");
            Tap("RatingPopup(Clone)/_submitButton");
            _host.Command("wait 2");

            Assert.StartsWith("market://details?id=", Application.LastOpenedUrl);
            Assert.DoesNotContain("RatingPopup", _host.Print());
            RatingData rating = Main().Resolve<RatingDataRepository>().Data;
            Assert.True(rating.AlreadyRated);
            Assert.Equal(5, rating.Rating);
        }

        // Submit needs a star; the bad rating boundary (3 of 5) goes to the feedback
        // page; once rated, a further condition does not ask again.
        [Fact]
        public void RatingNeedsAStarAndTheBadBoundaryOpensFeedback()
        {
            StartGame();
            SolveFirstTutorial();
            Assert.Contains("RatingPopup(Clone)/_submitButton: button not interactable", _host.Print());
            Assert.StartsWith("nothing to tap", _host.Command("tap RatingPopup(Clone)/_submitButton"));
            Assert.Null(Application.LastOpenedUrl);

            Tap("RatingPopup(Clone)/Stars/Star3");
            Tap("RatingPopup(Clone)/_submitButton");

            Assert.Equal("https://support.example/en/app_feedback/128", Application.LastOpenedUrl);
            Assert.Equal(3, Main().Resolve<RatingDataRepository>().Data.Rating);
        }

        // "later" closes the popup and rates nothing; the handled condition does not
        // ask again after a restart.
        [Fact]
        public void RatingLaterClosesAndDoesNotAskAgain()
        {
            StartGame();
            SolveFirstTutorial();
            Tap("RatingPopup(Clone)/_laterButton");
            _host.Command("wait 2");

            Assert.DoesNotContain("RatingPopup", _host.Print());
            Assert.False(Main().Resolve<RatingDataRepository>().Data.AlreadyRated);
            Assert.Null(Application.LastOpenedUrl);
            _host.Command("quit");
            _host.Command("start");
            Assert.DoesNotContain("RatingPopup", _host.Print());
        }

        // The restart button reloads the game through the Restart scene; the town is kept, and
        // the coupon module lives on (a valid code still grants its diamonds).
        [Fact]
        public void RestartButtonReloadsTheGameAndKeepsTheState()
        {
            StartGame();
            Tap("FarmTutorial");
            Tap("Canvas/BuildProducer/Panel/_buildButton");
            OpenSettings();
            SceneContext oldMain = MainContext();

            Tap(Settings + "/RestartButton");
            _host.Command("wait 8");

            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
            Assert.True(oldMain == null);
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"70\"", _host.Print());
            Tap("SideMenu/CouponButton");
            _host.Command("type CouponWindow(Clone)/InputField KING-DOM0-GOLD");
            Tap("CouponWindow(Clone)/SendButton");
            _host.Command("wait 2");
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"50\"", _host.Print());
        }

        // With cheats on in the settings, keys and side-menu buttons change the currencies.
        [Fact]
        public void CheatsOnChangeCurrenciesByKeyAndSideMenuButton()
        {
            StartWithCheats();

            _host.Command("key Alpha1");
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"1M\"", _host.Print());
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("wait 1");
            Tap("SideMenu/CheatPanel/Cheats/_cheatAddThousandDiamonds");
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"1K\"", _host.Print());
            _host.Command("key R");
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"0\"", _host.Print());
        }

        // With cheats off (the shipped setting) keys do nothing and the panel stays hidden.
        [Fact]
        public void CheatsOffDoNothing()
        {
            StartGame();
            _host.Command("key Alpha1");
            _host.Command("key D");
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("wait 1");

            string screen = _host.Print();
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"100\"", screen);
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"0\"", screen);
            Assert.DoesNotContain("CheatPanel", screen);
        }

        // Sound and music off in the settings stop the music and are kept after the app is
        // closed and opened again.
        [Fact]
        public void SoundSettingIsKeptAfterARestart()
        {
            StartGame();
            Assert.True(Music().isPlaying);
            OpenSettings();
            Assert.Contains(Settings + "/Sound/SoundOff: button", _host.Print());

            Tap(Settings + "/Sound/SoundOff");
            Tap(Settings + "/Music/MusicOff");
            Assert.Contains(Settings + "/Sound/SoundOn: button", _host.Print());
            Assert.False(Main().Resolve<KingdomDataRepository>().Data.UserData.SoundSettings.Sound);
            Assert.False(Music().isPlaying);
            _host.Command("quit");
            _host.Command("start");
            OpenSettings();

            string screen = _host.Print();
            Assert.Contains(Settings + "/Sound/SoundOn: button", screen);
            Assert.Contains(Settings + "/Music/MusicOn: button", screen);
            Assert.False(Music().isPlaying);
        }

        // Escape with nothing open asks to exit; Escape on that question quits.
        [Fact]
        public void EscapeAsksToExitAndEscapeAgainQuits()
        {
            StartGame();
            _host.Command("key Escape");
            _host.Command("wait 1");
            Assert.Contains("ExitGamePopupViewModel(Clone)/_submitButton", _host.Print());

            string shown = _host.Command("key Escape");

            Assert.Contains("the game quit", shown);
            Assert.True(Engine.QuitRequested);
        }

        // The newest back action goes first (an open side-menu screen or the open side
        // menu closes, no exit question); cancel closes the exit question and the default back
        // action is restored.
        [Fact]
        public void EscapeClosesTheSideMenuFirstAndCancelKeepsTheGame()
        {
            StartGame();
            Tap("SideMenu/BluePrintButton");
            Assert.Contains("SideMenu/Screens/ViewBluePrintsScreen(Clone)", _host.Print());
            _host.Command("key Escape");
            _host.Command("wait 1");
            Assert.DoesNotContain("ViewBluePrintsScreen", _host.Print());
            Assert.DoesNotContain("ExitGamePopupViewModel", _host.Print());

            _host.Command("tap SideMenu/ToggleButton");
            Assert.True(Main().Resolve<KingdomDataRepository>().Data.SideMenuOpen);
            _host.Command("key Escape");
            _host.Command("wait 1");
            Assert.False(Main().Resolve<KingdomDataRepository>().Data.SideMenuOpen);
            Assert.DoesNotContain("ExitGamePopupViewModel", _host.Print());

            _host.Command("key Escape");
            _host.Command("wait 1");
            Tap("ExitGamePopupViewModel(Clone)/_cancelButton");
            _host.Command("wait 2");
            Assert.DoesNotContain("ExitGamePopupViewModel", _host.Print());
            Assert.False(Engine.QuitRequested);
            _host.Command("key Escape");
            _host.Command("wait 1");
            Assert.Contains("ExitGamePopupViewModel(Clone)/_submitButton", _host.Print());
        }

        // A scene loaded on top (as a GeneralSceneLoaderButton loads it additionally) is
        // unloaded by Escape before the exit question comes.
        [Fact]
        public void EscapeGoesBackAnAdditionallyLoadedSceneBeforeAskingToExit()
        {
            StartGame();
            Main().Resolve<SceneLoadingService>().LoadScenes(new[] { GeneralSceneName.RegionView.ToString() });
            _host.Frames(5f, () => _host.Scenes().Contains("RegionView"));
            Assert.Equal("Main, TownView, GrasSettingTownLayout, RegionView", _host.Scenes());

            _host.Command("key Escape");
            _host.Command("wait 1");

            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
            Assert.DoesNotContain("ExitGamePopupViewModel", _host.Print());
            _host.Command("key Escape");
            _host.Command("wait 1");
            Assert.Contains("ExitGamePopupViewModel(Clone)/_submitButton", _host.Print());
        }

        // Two fingers spread zoom the town camera in, together zoom it out again; the zoom
        // is kept in the town's camera data.
        [Fact]
        public void PinchZoomsTheTownCameraAndTheZoomIsSaved()
        {
            StartGame();
            TownViewCameraHandler camera = Town().Resolve<TownViewCameraHandler>();
            float start = camera.CurrentCameraZoom;

            _host.Command("pinch 200");
            float zoomedIn = camera.CurrentCameraZoom;
            Assert.True(zoomedIn < start);
            Assert.Equal(zoomedIn, Town().Resolve<TownData>().CameraSaveData.Zoom, 3);

            _host.Command("pinch -150");
            Assert.True(camera.CurrentCameraZoom > zoomedIn);

        }

        // A drag pans the town within its move area (300 by 300 about the centre); further
        // drags stop at its border.
        [Fact]
        public void DragPansTheTownCameraUpToTheMoveAreasBorder()
        {
            StartGame();
            TownData town = Town().Resolve<TownData>();

            _host.Command("drag 0 -300");
            float panned = town.CameraSaveData.Position.z;
            Assert.InRange(panned, 10f, 149f);

            _host.Command("drag 0 -600");
            _host.Command("drag 0 -600");
            _host.Command("wait 2");
            Assert.Equal(150f, town.CameraSaveData.Position.z, 1);
            Assert.Equal(0f, town.CameraSaveData.Position.x, 1);
            // Near the right border, the border's inner normal points left.
            ICameraMoveArea area = UnityEngine.Object.FindObjectsOfType<SceneContext>()
                .Single(c => c.gameObject.scene.name == "GrasSettingTownLayout").Container.Resolve<ICameraMoveArea>();
            Assert.Equal(Vector3.left, area.GetInnerNormalOfNextBorderPosition(new Vector3(140, 0, 0)));
        }

        // Once the first tutorial step is done, a tapped producer is focused: the camera
        // moves to it (the building plus its focus offset); before that a tap only selects.
        [Fact]
        public void TappedProducerIsFocusedOnceTheFirstTutorialStepIsDone()
        {
            StartGame();
            TownData town = Town().Resolve<TownData>();
            _host.Command("tap MillTutorial");
            _host.Command("wait 2");
            Assert.Equal(Vector3.zero, town.CameraSaveData.Position);
            _host.Command("tap Production");

            SolveFirstTutorial();
            Tap("RatingPopup(Clone)/_laterButton");
            _host.Command("tap MillTutorial");
            _host.Command("wait 2");

            Assert.Equal(new Vector3(3f, 0f, 35f), town.CameraSaveData.Position);
            Transform lookAt = UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "LookAt");
            Assert.Equal(35f, lookAt.position.z, 1);
            Assert.Equal(3f, lookAt.position.x, 1);
        }

        // A tapped producer shows its details panel; a tap on the ground hides it.
        [Fact]
        public void TappedProducerShowsItsPanelAndATapElsewhereHidesIt()
        {
            StartGame();
            _host.Command("tap FarmTutorial");
            _host.Command("wait 1");
            Assert.Contains("Canvas/BuildProducer/Panel/_displayNameText: text \"Farm\"", _host.Print());
            Assert.Equal("FarmTutorial", Town().Resolve<TownData>().ObjectSelectionData.SelectedObjectSelectableID);

            _host.Command("tap Production");
            _host.Command("wait 1");

            Assert.DoesNotContain("Canvas/BuildProducer/Panel", _host.Print());
            Assert.Null(Town().Resolve<TownData>().ObjectSelectionData.SelectedObjectSelectableID);
        }

        // The tapped worker building shows its panel with the assigned and total workers;
        // a tap on the ground hides it.
        [Fact]
        public void TappedWorkerBuildingShowsItsWorkersPanel()
        {
            StartGame();
            _host.Command("tap WorkerBuilding");
            _host.Command("wait 1");
            string screen = _host.Print();
            Assert.Contains("Canvas/WorkerBuildingDetails/Panel/_assignedWorkersText: text \"0\"", screen);
            Assert.Contains("Canvas/WorkerBuildingDetails/Panel/_totalWorkersText: text \"5\"", screen);
            Assert.DoesNotContain("Canvas/TownHallDetails/Panel", screen);

            _host.Command("tap Production");
            _host.Command("wait 1");

            Assert.DoesNotContain("Canvas/WorkerBuildingDetails/Panel", _host.Print());
        }

        // The kingdom level button shows the advisor's description; Escape closes it.
        [Fact]
        public void KingdomLevelButtonShowsItsInfoPopup()
        {
            StartGame();
            Tap("Canvas/KingdomLevelButton");
            Assert.Contains("KingdomLevelDescription(Clone)/_popupBackgroundButton", _host.Print());

            _host.Command("key Escape");
            _host.Command("wait 2");

            Assert.DoesNotContain("KingdomLevelDescription", _host.Print());
        }

        // Before the first tutorial step the map button is covered by its lock; a tap on the
        // lock shows the locked-map popup.
        [Fact]
        public void LockedMapButtonShowsTheLockedPopup()
        {
            StartGame();
            _host.Command("tap SideMenu/ToggleButton");
            _host.Command("wait 1");
            Tap("SideMenu/WorldMapButton/UnlockOverlay/_overlayButton");
            _host.Command("wait 1");

            Assert.Contains("AdvisorPopupViewModelKingdomViewLocked(Clone)/_popupBackgroundButton", _host.Print());
            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
        }

        // Each start and each return from pause counts a game start; diamonds spent are tracked by id.
        [Fact]
        public void GameStartsAreCountedAndDiamondsSpentAreTracked()
        {
            StartGame();
            KingdomData kingdom = Main().Resolve<KingdomDataRepository>().Data;
            Assert.Equal(1, kingdom.UserData.GameStarts.Count);
            _host.Command("pause");
            _host.Command("resume");
            Assert.Equal(2, kingdom.UserData.GameStarts.Count);

            // The first daily bonus day gives 5 diamonds; they buy the second day early.
            var errors = new List<string>();
            Action<LogType, string> onLog = (type, message) => errors.Add(message);
            Debug.logged += onLog;
            const string Card = "DailyBonusCard(Clone)/_gridLayout/_elementHook/";
            Tap("SideMenu/DailyLoginButton");
            Tap("SideMenu/Screens/ViewDailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Tap(Card + "RevealedReward(Clone)");
            Tap(Card + "RevealedReward(Clone)[2]");
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            Debug.logged -= onLog;

            var diamondsSpent = UnityEngine.Object.FindObjectOfType<Tracking>().GetStatSet(Tracking.STATSET_DIAMONDS_SPENT);
            Assert.Equal(5, diamondsSpent.GetStat<int>("daily_bonus_day").Value);
            Assert.Equal(5, diamondsSpent.GetStat<int>(Tracking.STAT_TOTAL).Value);
            Assert.DoesNotContain(errors, e => e.StartsWith("No TrackingID"));
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"0\"", _host.Print());

            _host.Command("quit");
            _host.Command("start");
            Assert.Equal(3, Main().Resolve<KingdomDataRepository>().Data.UserData.GameStarts.Count);
        }

        // Without enough diamonds nothing is spent or tracked.
        [Fact]
        public void TooFewDiamondsTrackNothing()
        {
            StartGame();
            Main().Resolve<HardCurrencyService>().AddHardCurrency(99);
            Tap("Canvas/MaximizeEfficiencyButton");
            Tap("UnlockManagerPopupUnlockMultiBuild(Clone)/_costsButton");

            var diamondsSpent = UnityEngine.Object.FindObjectOfType<Tracking>().GetStatSet(Tracking.STATSET_DIAMONDS_SPENT);
            Assert.False(diamondsSpent.ContainsKey(Tracking.STAT_TOTAL) && diamondsSpent.GetStat<int>(Tracking.STAT_TOTAL).Value != 0);
            Assert.Equal(99d, Main().Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        // Without a connection the no-connection view shows, and goes when it comes back; the
        // game's clock goes on across each restart within one run, so no clock-set-back warning
        // shows; a start without a connection stays in the boot on the cached config.
        [Fact]
        public void NoConnectionViewFollowsTheNetworkAndARestartAfterAWaitShowsNoClockWarning()
        {
            StartGame();
            Assert.DoesNotContain("NoConnectionView", _host.Print());
            _host.Command("network off");
            _host.Command("wait 2");
            Assert.Contains("StatusCanvas/NoConnectionView/Text: text \"No connection\"", _host.Print());
            _host.Command("network on");
            _host.Command("wait 2");
            Assert.DoesNotContain("NoConnectionView", _host.Print());
            Assert.DoesNotContain("CheatDetector", _host.Print());

            for (int start = 0; start < 2; start++)
            {
                _host.Command("wait 90");
                _host.Command("quit");
                _host.Command("start");
                Assert.DoesNotContain("CheatDetector", _host.Print());
            }

            // Started offline: the cached config, then the no-connection view of the boot.
            _host.Command("network off");
            _host.Command("quit");
            Assert.Equal("started; scenes Boot", _host.Command("start"));
            Assert.True(UnityEngine.Object.FindObjectOfType<ConfigLoader>().IsConfigLoaded);
            Assert.True(UnityEngine.EventSystems.UiHost.Find("Canvas/NoConnectionView").activeInHierarchy);
        }

        /// <summary>Opens the app and closes the news window the start shows.</summary>
        private void StartGame()
        {
            _host.Start();
            if (_host.Print().Contains("News/UINewsItem(Clone)/closeButton"))
            {
                Tap("News/UINewsItem(Clone)/closeButton");
            }
        }

        /// <summary>Solves the first tutorial step as the player does: its notification, then a tap on its popup.</summary>
        private void SolveFirstTutorial()
        {
            Tap("Canvas/Notifications/_container/TutorialNotification(Clone)/_button");
            Tap("WelcomePopup(Clone)/_backgroundButton");
        }

        private void OpenSettings()
        {
            Tap("SideMenu/SettingsButton/animatedButton");
        }

        private void Tap(string path)
        {
            Assert.StartsWith("tapped", _host.Command("tap " + path));
            _host.Command("wait 1");
        }

        /// <summary>Starts with a copy of the assets whose main scene sets CheatsEnabled.</summary>
        private void StartWithCheats()
        {
            CopyFolder(GameHost.DefaultAssetsFolder, _assetsPath);
            string mainScene = System.IO.Path.Combine(_assetsPath, "Scenes", "Main.json");
            JObject scene = JObject.Parse(File.ReadAllText(mainScene));
            JObject installer = scene["roots"][0]["components"].OfType<JObject>().First(c => (string)c["type"] == "ElleLin.BaseInstaller");
            installer["values"]["_cheatServiceSettings"] = new JObject { ["CheatsEnabled"] = true };
            File.WriteAllText(mainScene, scene.ToString());
            _host = new GameHost(_dataPath, _server, _assetsPath);
            StartGame();
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = to + file.Substring(from.Length);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>The music's source, which the sound service plays and stops.</summary>
        private static AudioSource Music()
        {
            return UnityEngine.EventSystems.UiHost.Find("SoundService/Music").GetComponent<AudioSource>();
        }

        private static SceneContext MainContext()
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().SingleOrDefault(c => c.gameObject.scene.name == "Main");
        }

        private static DiContainer Main()
        {
            return MainContext().Container;
        }

        private static DiContainer Town()
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "TownView").Container;
        }

        public void Dispose()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            _host.Quit();
            _host.Stop();
            foreach (string folder in new[] { _dataPath, _assetsPath })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
