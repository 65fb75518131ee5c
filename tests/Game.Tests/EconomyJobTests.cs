/*
 * Drives the economy through a fresh GameHost that each test gets in its own temporary data
 * folder. The constructor resets the engine and starts the host, so every test begins inside the
 * first town. From there, tests tap object paths taken from the printed screen and let game time
 * pass with Frames. They check the printed text and the data objects (KingdomData, TownData,
 * ProducerData) resolved from the Zenject containers of the loaded Main and TownView scenes.
 * Shared helpers play set sequences such as building the tutorial farm or clearing the tutorial
 * popups to reach the map. Dispose stops the host and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using ElleLin;
using Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// The economy: navigation, building towns and producers, production, taps,
    /// trade and town levels, each through the host's scenes and the real installers as the player
    /// uses them: start, tap, wait, read the screen and the game's data.
    /// </summary>
    public class EconomyJobTests : IDisposable
    {
        /// <summary>
        /// Build button of the panel shown for an unbuilt producer; once the producer is built,
        /// that panel is gone and the ProducerDetails panel shows instead.
        /// </summary>
        private const string Build = "Canvas/BuildProducer/Panel/_buildButton";
        /// <summary>
        /// Ends in a slash so a child's name can be appended directly, as in Details +
        /// "_tapButton".
        /// </summary>
        private const string Details = "Canvas/ProducerDetails/Panel/";
        /// <summary>
        /// Tapping this notification opens the LevelUpPopupViewModel with the pending level-up
        /// bonus.
        /// </summary>
        private const string LevelUpNotification = "Canvas/Notifications/_container/LevelUpNotification(Clone)/_button";

        /// <summary>
        /// A new GUID per instance, and xUnit builds one instance per test, so no test reads
        /// another test's saved game.
        /// </summary>
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "economy-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        /// <summary>
        /// Each test starts already in the game, so no test calls Start itself; this host gets no
        /// server argument, only the data folder.
        /// </summary>
        public EconomyJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
            _host.Start();
        }

        /// <summary>
        /// Money starts at 100 and the build costs the 30 shown, leaving 70. The output upgrade
        /// then costs 32 (70 − 38). The worker upgrade spends workers rather than money.
        /// </summary>
        [Fact]
        public void BuildsAProducerAndRaisesItsOutputAndWorkerLevels()
        {
            Tap("FarmTutorial");
            Wait(1);
            AssertShows("Canvas/BuildProducer/Panel/_moneyUpgradeCostText: text \"30\"");

            Tap(Build);
            Wait(1);
            AssertShows("Canvas/TownHeader/_moneyText: text \"70\"");
            AssertShows(Details + "_outputLevelText: text \"1\"");
            Assert.DoesNotContain("Canvas/BuildProducer/Panel/", Screen());

            // Tap here only sends the command and checks the answer, so several taps can run
            // before one Wait lets the screen update.
            Tap(Details + "_upgradeOutputLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Wait(1);
            AssertShows("Canvas/TownHeader/_moneyText: text \"38\"");
            AssertShows(Details + "_outputLevelText: text \"2\"");
            AssertShows(Details + "_workerUpgradeCostText: text \"+ 1\"");
            ProducerData farm = Farm();
            Assert.Equal(2, farm.OutputLevel);
            Assert.Equal(1, farm.WorkerLevel);
        }

        /// <summary>
        /// The mill needs the farm as input, so the build is refused: money stays at 100 and
        /// OutputLevel 0 means the mill is still unbuilt.
        /// </summary>
        [Fact]
        public void AProducerWhoseInputProducerIsNotBuiltSaysWhichToBuildFirst()
        {
            Tap("MillTutorial");
            Wait(1);
            Tap(Build);
            Wait(1);

            AssertShows("TranslatedListPopupViewModelBuildProducerFirst(Clone)/_list/_entryContainer/_entryPrefab(Clone)/_entryText: text \"Farm\"");
            AssertShows("Canvas/TownHeader/_moneyText: text \"100\"");
            Assert.Equal(0, Producer(ProducerType.MillTutorial).OutputLevel);
        }

        /// <summary>
        /// After the build leaves 70, the worker upgrade costs no money, the first output upgrade
        /// 32 and the second 38, so money ends at exactly 0. The third output upgrade is then
        /// refused and output level stays at 3.
        /// </summary>
        [Fact]
        public void AnUpgradeWithTooLittleMoneyIsRefusedAndTooFewDiamondsOpenTheShop()
        {
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeOutputLevelButton");
            Tap(Details + "_upgradeOutputLevelButton");
            AssertShows("Canvas/TownHeader/_moneyText: text \"0\"");

            Tap(Details + "_upgradeOutputLevelButton");

            Assert.Equal(3, Farm().OutputLevel);
            const string content = "Canvas/ShopNotification/_contentContainer/BuyOutputUpgradeWithDiamondsNotificationContent(Clone)/_buyButton";
            AssertShows(content + ": button interactable");
            // The offer shows a real diamond price, not 0. The account holds no diamonds, so
            // buying opens the shop and the upgrade is not done.
            Assert.DoesNotContain(content + "/_diamondCostsText: text \"0\"", Screen());

            Tap(content);
            Wait(1);
            AssertShows("SideMenu/Screens/ShopScreen(Clone)/Title: text \"Shop\"");
            Assert.Equal(3, Farm().OutputLevel);
        }

        [Fact]
        public void ABuiltProducerEarnsMoneyAndGloryEveryTick()
        {
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            TownData town = Town();

            // The first tick; its text shows until its animation ends, then goes back to the pool.
            _host.Frames(30f, () => Screen().Contains("TickOutputViewModel(Clone)"));

            // Frames waits at most 30 seconds and stops once the tick text appears, so exactly one
            // tick has been paid. 70 + 10.5 gives 80.5, which confirms the worker upgrade took no
            // money.
            Assert.Equal(80.5, town.GetCurrency(SoftCurrency.Money), 3);
            Assert.Equal(5.25, town.GetCurrency(SoftCurrency.Glory), 3);
            AssertShows("Canvas/TownHeader/_moneyText: text \"80.5\"");
            AssertShows("FarmTutorial/_tickDisplayCanvas/TickOutputViewModel(Clone)/_moneyText: text \"10.5\"");
            Wait(1.2f);
            Assert.DoesNotContain("TickOutputViewModel(Clone)", Screen());
        }

        [Fact]
        public void AProducersEfficiencyFollowsTheSupplyOfItsInputProducer()
        {
            // Right after BuildFarm the farm has worker level 0, and the mill built on top of it
            // runs at 0% and earns 0.
            BuildFarm();
            Tap("MillTutorial");
            Wait(1);
            Tap(Build);
            Wait(1);
            AssertShows(Details + "_displayNameText: text \"Mill\"");
            AssertShows(Details + "_effiencyText: text \"0%\"");
            AssertShows(Details + "_moneyPerTickText: text \"0\"");

            // Two farm worker upgrades give the mill full supply: efficiency 1 (100%) and 10.5
            // money a tick.
            Tap("FarmTutorial");
            Wait(1);
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap("MillTutorial");
            Wait(1);

            Assert.Equal(1f, Producer(ProducerType.MillTutorial).TotalProductionEfficiency, 3);
            AssertShows(Details + "_effiencyText: text \"100%\"");
            AssertShows(Details + "_moneyPerTickText: text \"10.5\"");
        }

        [Fact]
        public void ATownThatIsNotShownEarnsMeanwhile()
        {
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            TownData town = Town();
            // With the map open the TownView scene is unloaded. The TownData captured before that
            // is still read directly.
            OpenMap();
            Wait(3);
            double money = town.GetCurrency(SoftCurrency.Money);

            Wait(30);

            Assert.True(town.OfflineTimeEarnings.Money > 0, "earnings " + town.OfflineTimeEarnings.Money);
            Assert.True(town.OfflineTimeEarnings.Glory > 0);
            // Exact equality: while the town is not shown, its money does not grow; earnings pile
            // up in OfflineTimeEarnings instead.
            Assert.Equal(money, town.GetCurrency(SoftCurrency.Money));

            // Entering the town offers its earnings.
            double earnings = town.OfflineTimeEarnings.Money;
            Tap("GrasSettingTown1/Built");
            Wait(3);
            // The expected text uses the double's default formatting of the stored earnings, not a
            // fixed number.
            AssertShows("OfflineTimePopupViewModel(Clone)/_moneyAmountText: text \"" + earnings + "\"");
            Tap("OfflineTimePopupViewModel(Clone)/_collectButton");
            Wait(1);
            // At least, not equal, because the town can tick again between collecting and reading.
            Assert.True(Town().GetCurrency(SoftCurrency.Money) >= money + earnings);
            Assert.True(Town().OfflineTimeEarnings.IsEmpty);
        }

        [Fact]
        public void TappingAProducerRaisesItsOutputForAWhile()
        {
            // The built farm's base output is 10.5 a tick, and the taps are checked against it.
            BuildFarm();
            AssertShows(Details + "_moneyPerTickText: text \"10.5\"");

            Tap(Details + "_tapButton");
            Tap(Details + "_tapButton");
            Tap(Details + "_tapButton");

            Assert.True(Farm().TapFactor > 0f);
            Assert.True(Farm().TotalMoneyPerTick > 10.5);
            Assert.DoesNotContain(Details + "_moneyPerTickText: text \"10.5\"", Screen());

            // Fifteen seconds are enough for the tap bonus to fall back to 0 and the output to
            // 10.5.
            Wait(15);

            Assert.Equal(0f, Farm().TapFactor);
            AssertShows(Details + "_moneyPerTickText: text \"10.5\"");
        }

        [Fact]
        public void PaysTheMissingMoneyOfAnUpgradeWithDiamonds()
        {
            // The worker upgrade uses workers and the first two output upgrades use all 70 money
            // (32 + 38). The third output tap is refused and offers the missing money for 38
            // diamonds.
            Base().Resolve<HardCurrencyService>().AddHardCurrency(200);
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeOutputLevelButton");
            Tap(Details + "_upgradeOutputLevelButton");
            Tap(Details + "_upgradeOutputLevelButton");
            const string content = "Canvas/ShopNotification/_contentContainer/BuyOutputUpgradeWithDiamondsNotificationContent(Clone)/_buyButton";
            AssertShows(content + "/_diamondCostsText: text \"38\"");

            Tap(content);
            Wait(3);

            // 200 − 38 = 162. The purchase shows a time-warp popup whose 48.5 money, once
            // submitted, pays for output level 4.
            Assert.Equal(162, Kingdom().HardCurrencyStock);
            AssertShows("AfterTimeWarpPopupTown(Clone)/_moneyAmountText: text \"48.5\"");
            Tap("AfterTimeWarpPopupTown(Clone)/_submitButton");
            Wait(1);
            Assert.True(Town().GetCurrency(SoftCurrency.Money) >= 48);
            Tap(Details + "_upgradeOutputLevelButton");
            Assert.Equal(4, Farm().OutputLevel);

            // A tap on a building outside the open offer closes it (the trigger button's image is read).
            Tap(Details + "_upgradeOutputLevelButton");
            AssertShows(content + ": button");
            // The listener collects log types only while the tap on the mill runs. It is removed
            // before the asserts, so later logs do not count.
            var log = new System.Collections.Generic.List<LogType>();
            Action<LogType, string> listener = (type, message) => log.Add(type);
            Debug.logged += listener;
            Tap("MillTutorial");
            Wait(1);
            Debug.logged -= listener;
            Assert.DoesNotContain(LogType.Exception, log);
            Assert.DoesNotContain(content, Screen());
        }

        [Fact]
        public void PaysTheMissingWorkersOfAWorkerUpgradeWithDiamonds()
        {
            // Three worker upgrades take the Worker currency down to 2.
            Base().Resolve<HardCurrencyService>().AddHardCurrency(100);
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Assert.Equal(3, Farm().WorkerLevel);
            Assert.Equal(2, Town().GetCurrency(SoftCurrency.Worker));

            // The fourth upgrade needs more than the 2 workers left and is refused. Diamonds buy
            // the missing workers, the upgrade goes through and the Worker currency ends at 0.
            Tap(Details + "_upgradeWorkerLevelButton");

            Assert.Equal(3, Farm().WorkerLevel);
            const string content = "Canvas/ShopNotification/_contentContainer/BuyWorkersWithDiamondsNotificationContent(Clone)/_buyButton";
            AssertShows(content + ": button interactable");
            Tap(content);
            Wait(1);

            Assert.Equal(4, Farm().WorkerLevel);
            Assert.Equal(0, Town().GetCurrency(SoftCurrency.Worker));
            Assert.True(Kingdom().HardCurrencyStock < 100);
            Assert.DoesNotContain("BuyWorkersWithDiamondsNotificationContent(Clone)/_buyButton:", Screen());
        }

        [Fact]
        public void GoesFromTheTownToTheKingdomMapAndIntoAnotherBuiltTown()
        {
            // OpenMap ends on the map button tap. The loading screen shows at once, and three
            // seconds later the map scenes have replaced TownView.
            OpenMap();
            AssertShows("LoadingScreen/ProgressScreen/ProgressText: text");
            Wait(3);
            Assert.Equal("Main, RegionView, MainRegion", _host.Scenes());
            AssertShows("GrasSettingTown1/Built/_enterTownButton: button interactable");
            Assert.DoesNotContain("LoadingScreen/ProgressScreen", Screen());

            Tap("GrasSettingTown1/Built");
            Wait(3);
            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
            // The start money and the welcome step's 50.
            AssertShows("Canvas/TownHeader/_moneyText: text \"150\"");

            // Back goes through what is still open (the back actions), then asks to leave the game.
            for (int i = 0; i < 4 && !Screen().Contains("ExitGamePopupViewModel(Clone)"); i++)
            {
                _host.Command("key Escape");
                Wait(1);
            }
            AssertShows("ExitGamePopupViewModel(Clone)/_cancelButton: button interactable");
            // Escape on the question closes it, and the town scenes are still loaded.
            _host.Command("key Escape");
            Wait(1);
            Assert.DoesNotContain("ExitGamePopupViewModel(Clone)", Screen());
            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
        }

        [Fact]
        public void BuildsATownOnTheMapWhoseTradeRoadRaisesItsOutput()
        {
            TownData first = Town();
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            // The farm's glory raises the town to level 1 (100 glory), which gives 1 building material
            // and 3 diamonds; diamonds buy daily bonus days 2 to 4 (the 4th gives 10 more material).
            Wait(140);
            Assert.Equal(1, first.Level);
            Tap("SideMenu/DailyLoginButton");
            Tap("SideMenu/Screens/ViewDailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Tap("DailyBonusCard(Clone)/_gridLayout/_elementHook/RevealedReward(Clone)");
            foreach (string day in new[] { "RevealedReward(Clone)[2]", "HiddenReward(Clone)", "RevealedReward(Clone)[3]" })
            {
                Tap("DailyBonusCard(Clone)/_gridLayout/_elementHook/" + day);
                Wait(1);
                Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
                Wait(2);
                Tap("DailyBonusCard(Clone)/_gridLayout/_elementHook/" + day);
            }
            OpenMap();
            Wait(3);
            // Read before the town is built and kept as a reference; the asserts later read its
            // TownBuildData and trade bonus.
            TownData second = Kingdom().GetRegionDataOfType(RegionName.GrasRegion).GetTownDataOfLocation("GrasSettingTown2");
            // Only the token of the town's state shows: the unbuilt town is not entered.
            Assert.DoesNotContain("GrasSettingTown2/Built", Screen());
            // On the map only the child for the town's current state exists, so no path to Built
            // can be tapped yet.
            Assert.StartsWith("nothing to tap", _host.Command("tap GrasSettingTown2/Built"));

            Tap("GrasSettingTown2/Reachable");
            Wait(1);
            Tap("BuildTownPopupViewModel(Clone)/_submitButton");
            Wait(1);
            Assert.True(second.TownBuildData.BuildingStarted);
            Assert.Equal(1, Kingdom().TownBuildCurrencyAmount);
            // The prefix means less than ten seconds are left; after five more seconds the town is
            // still unbuilt, so it is finished by button.
            AssertShows("GrasSettingTown2/UnderConstruction/_buildTimer: text \"00:00:0");

            Wait(5);
            Assert.False(second.TownBuildData.Built);
            Tap("GrasSettingTown2/UnderConstruction/_finishBuildingButton");
            Wait(1);

            Assert.True(second.TownBuildData.Built);
            Assert.Equal(0.05f, second.TradeBonusFromOtherTowns, 3);
            AssertShows("GrasSettingTown2/Built/_combinedTradeBonus: text \"+5%\"");
            AssertShows("TradeRoads/GrasSettingTown1-GrasSettingTown2/Canvas/TradeBonusText: text \"+ 5%\"");
            // The open road sends a cart every 2 seconds.
            Wait(2);
            AssertShows("TradeRoads/GrasSettingTown1-GrasSettingTown2/Canvas/TradeRoadCart(Clone): image Cart");
            Assert.DoesNotContain("TradeRoads/GrasSettingTown2-GrasSettingBoss1/Canvas", Screen());

            Tap("GrasSettingTown2/Built");
            Wait(3);
            Assert.Equal("Main, TownView, GrasSettingTown2Layout", _host.Scenes());
            // The new town starts with its own 50 money, not the first town's.
            AssertShows("Canvas/TownHeader/_moneyText: text \"50\"");
            Tap("Farm");
            Wait(1);
            Tap(Build);
            Wait(1);
            // Farm level 1 gives 10.5 money a tick; the road from the first town (level 1) adds 5 %.
            Assert.Equal(10.5 * 1.05, Producer(ProducerType.Farm).TotalMoneyPerTick, 3);
        }

        // A save whose network lacks a road between two built towns gets it at the start's check;
        // the end town takes its bonus at once, and a second call adds no second road.
        [Fact]
        public void ARoadAddedBetweenBuiltTownsGivesItsBonusOnceToTheEndTown()
        {
            // State is set directly instead of played: level 1, the second town built, and an
            // empty network so the created road is the only one.
            TownData first = Town();
            TownData second = Kingdom().GetRegionDataOfType(RegionName.GrasRegion).GetTownDataOfLocation("GrasSettingTown2");
            first.Level = 1;
            second.TownBuildData.Built = true;
            Kingdom().TradeNetwork = new TradeNetworkData();
            TradeRoadCreationService roads = Base().Resolve<TradeRoadCreationService>();

            roads.CreateRoad(first, "GrasSettingTown2");
            Assert.Equal(0.05f, second.TradeBonusFromOtherTowns, 3);

            // The duplicate call adds no road and no bonus: still one input road and 0.05.
            roads.CreateRoad(first, "GrasSettingTown2");
            Assert.Single(Kingdom().TradeNetwork.GetInputRoads("GrasSettingTown2"));
            Assert.Equal(0.05f, second.TradeBonusFromOtherTowns, 3);
        }

        [Fact]
        public void ATownThatIsTooFarOrLacksMaterialSaysWhy()
        {
            OpenMap();
            Wait(3);

            // The boss location is unreachable, and its popup names Oakford as the town to build
            // first.
            Tap("GrasSettingBoss1/Unreachable");
            Wait(1);
            AssertShows("TranslatedListPopupViewModelBuildTownsFirst(Clone)/_list/_entryContainer/_entryPrefab(Clone)/_entryText: text \"Oakford\"");
            Tap("TranslatedListPopupViewModelBuildTownsFirst(Clone)/_closeButton");
            Wait(1);

            // The town is reachable but no material is owned, so the purchase popup comes instead
            // of the build popup and nothing is started.
            Tap("GrasSettingTown2/Reachable");
            Wait(1);
            AssertShows("BuyTownBuildingMaterialPopup(Clone)/_costsButton: button interactable");
            // 10 material at 20 diamonds each (the config's price of material, not of workers).
            AssertShows("BuyTownBuildingMaterialPopup(Clone)/_costsButton/_diamondCostsText: text \"200\"");
            Assert.False(Kingdom().GetRegionDataOfType(RegionName.GrasRegion).GetTownDataOfLocation("GrasSettingTown2").TownBuildData.BuildingStarted);
        }

        [Fact]
        public void FinishingATownEarlyCostsTheDiamondsOfItsRemainingTime()
        {
            // Ten material pay for the build. The 10 diamonds cover the shortening, whose
            // remaining time here costs 1.
            Base().Resolve<HardCurrencyService>().AddHardCurrency(10);
            Kingdom().TownBuildCurrencyAmount = 10;
            OpenMap();
            Wait(3);
            Tap("GrasSettingTown2/Reachable");
            Wait(1);
            Tap("BuildTownPopupViewModel(Clone)/_submitButton");
            Wait(1);

            Tap("GrasSettingTown2/UnderConstruction");
            Wait(1);
            AssertShows("ReduceBuildTimePopupViewModel(Clone)/_costsButton/_diamondCostsText: text \"1\"");
            // Read just before paying, so the assert checks only the price of this purchase.
            double diamonds = Kingdom().HardCurrencyStock;
            Tap("ReduceBuildTimePopupViewModel(Clone)/_costsButton");
            Wait(1);

            Assert.True(Kingdom().GetRegionDataOfType(RegionName.GrasRegion).GetTownDataOfLocation("GrasSettingTown2").TownBuildData.Built);
            Assert.Equal(diamonds - 1, Kingdom().HardCurrencyStock);
        }

        [Fact]
        public void ATownLevelsUpAndItsBonusIsBoughtWithDiamondsOrForfeitedAfterOneWarning()
        {
            TownData town = Town();
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            Tap(Details + "_upgradeWorkerLevelButton");
            // The farm's glory (100 for level 1) gives the level, its 200 money and 3 diamonds.
            WaitForLevel(town, 1, 150);
            AssertShows("Canvas/TownHeader/_levelNumberText: text \"1\"");
            AssertShows("Canvas/TownHeader/_moneyText: text \"480\"");

            Tap(LevelUpNotification);
            Wait(1);
            AssertShows("LevelUpPopupViewModel(Clone)/_moneyAmountText: text \"+200\"");
            Tap("LevelUpPopupViewModel(Clone)/_closeButton");
            Wait(1);
            AssertShows("OneTimeChancePopup(Clone)/Message/_text: text \"Close again and this level-up bonus is gone for good.\"");
            // A tap on the warning dismisses it; the second close forfeits the bonus.
            Tap("OneTimeChancePopup(Clone)");
            Wait(1);
            Assert.DoesNotContain("OneTimeChancePopup(Clone)", Screen());
            AssertShows("LevelUpPopupViewModel(Clone)/_closeButton: button interactable");
            Tap("LevelUpPopupViewModel(Clone)/_closeButton");
            Wait(1);
            Assert.DoesNotContain("LevelUpPopupViewModel(Clone)", Screen());
            // Closing twice forfeits the bonus: money stays at 480, so the popup's +200 was never
            // added.
            AssertShows("Canvas/TownHeader/_moneyText: text \"480\"");

            // The level's money goes to upgrades, which bring level 2 (110 glory more) sooner.
            Tap(Details + "_upgradeWorkerLevelButton");
            for (int i = 0; i < 5; i++)
            {
                Tap(Details + "_upgradeOutputLevelButton");
            }
            // Five output upgrades cost 260 (480 − 220); the worker upgrade costs none.
            AssertShows("Canvas/TownHeader/_moneyText: text \"220\"");
            WaitForLevel(town, 2, 90);
            AssertShows("Canvas/TownHeader/_moneyText: text \"944\"");
            // Level 2 adds 3 diamonds to the 3 of level 1, making 6.
            Assert.Equal(6, Kingdom().HardCurrencyStock);
            Tap(LevelUpNotification);
            Wait(1);
            AssertShows("LevelUpPopupViewModel(Clone)/_moneyAmountText: text \"+500\"");
            Tap("LevelUpPopupViewModel(Clone)/_diamondCostsButton");
            Wait(1);

            // Paying 1 diamond takes the bonus: 944 + 500 = 1444 money, 6 − 1 = 5 diamonds.
            // LevelOfLastBonus records that level 2's bonus is handled.
            Assert.Equal(1444, town.GetCurrency(SoftCurrency.Money));
            Assert.Equal(5, Kingdom().HardCurrencyStock);
            Assert.Equal(2, town.LevelUpBonusData.LevelOfLastBonus);
            Wait(2);
            Assert.DoesNotContain("LevelUpNotification", Screen());
        }

        /// <summary>The map button of the side menu opens once the welcome step of the tutorial is solved.</summary>
        private void OpenMap()
        {
            // Tap fails on a missing path, so each of these popups must come up in this order
            // after the one before it. Callers wait for the map to load.
            Tap("Canvas/Notifications/_container/TutorialNotification(Clone)/_button");
            Tap("WelcomePopup(Clone)/_backgroundButton");
            Wait(1);
            Tap("RatingPopup(Clone)/_laterButton");
            Wait(1);
            Tap("BuildChurchPopup(Clone)/_backgroundButton");
            Wait(1);
            Tap("PromoPopup(Clone)/closeButton");
            Wait(1);
            Tap("SideMenu/WorldMapButton");
        }

        private void WaitForLevel(TownData town, int level, float seconds)
        {
            // Runs frames until the level is reached or the time is up. The assert then fails if
            // the level did not come in time.
            _host.Frames(seconds, () => town.Level == level);
            Assert.Equal(level, town.Level);
        }

        /// <summary>
        /// Leaves the farm at output level 1 with its details panel open and 70 money.
        /// </summary>
        private void BuildFarm()
        {
            Tap("FarmTutorial");
            Wait(1);
            Tap(Build);
            Wait(1);
            Assert.Equal(1, Farm().OutputLevel);
        }

        /// <summary>
        /// The Main scene container holds the kingdom-wide services and data, and it is loaded both
        /// in a town and on the map.
        /// </summary>
        private static DiContainer Base()
        {
            return SceneContainer("Main");
        }

        private static KingdomData Kingdom()
        {
            return Base().Resolve<KingdomDataRepository>().Data;
        }

        /// <summary>
        /// Resolved anew on each call, so after entering another town it returns that town's data.
        /// </summary>
        private TownData Town()
        {
            return SceneContainer("TownView").Resolve<TownData>();
        }

        private ProducerData Farm()
        {
            return Producer(ProducerType.FarmTutorial);
        }

        private ProducerData Producer(ProducerType type)
        {
            return Town().GetProducerDataOfLocation(type);
        }

        private void Tap(string path)
        {
            string answer = _host.Command("tap " + path);
            // The host's answer is the failure message, for example "nothing to tap" for a missing
            // path.
            Assert.True(answer.StartsWith("tapped"), answer);
        }

        private void Wait(float seconds)
        {
            // No stop condition, so the full time is always run.
            _host.Frames(seconds, null);
        }

        private string Screen()
        {
            return _host.Print();
        }

        private void AssertShows(string line)
        {
            string screen = Screen();
            // On failure, the whole printed screen follows the missing line to show what was
            // there.
            Assert.True(screen.Contains(line), "missing: " + line + "\n" + screen);
        }

        private static DiContainer SceneContainer(string sceneName)
        {
            // Single throws unless exactly one loaded scene has that name, so Town() fails while
            // the map is shown.
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        public void Dispose()
        {
            // The host is stopped first, then the test's data folder is deleted with everything
            // under it.
            _host.Stop();
            Directory.Delete(_dataPath, true);
        }
    }
}
