/*
 * Drives the game's meta features end to end under xUnit, acting only as a player would. Each test
 * builds a fresh GameHost on its own temporary data folder, starts it, and then sends text
 * commands such as "tap", "wait", "quit" and "start". Assertions search the host's printed screen,
 * which lists object paths with their button and text states, or read services and data from the
 * Main scene's Zenject container, found through its SceneContext. A "quit" followed by "start"
 * reuses the same folder, so it tests what the game saved. Private helpers repeat common tap
 * sequences, and Dispose stops the host and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using CalraNex;
using ElleLin;
using Host;
using Teldator.Config;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// The meta jobs (daily bonus, rewards, achievements, blueprints, boss towns, tutorial) as the
    /// player reaches them from the start: through the host's scenes, the real installers and taps.
    /// </summary>
    public class MetaJobTests : IDisposable
    {
        /// <summary>
        /// Path prefix of the reward slots on the daily bonus card. Tests append a slot name such
        /// as RevealedReward(Clone) or HiddenReward(Clone), with a bracketed number such as [2] to
        /// reach later slots of the same name.
        /// </summary>
        private const string Card = "DailyBonusCard(Clone)/_gridLayout/_elementHook/";

        /// <summary>
        /// The GUID in "N" format gives each test instance its own folder under the system temp
        /// path, so one test's saved game never feeds another. Dispose deletes the folder
        /// recursively.
        /// </summary>
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "meta-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public MetaJobTests()
        {
            // xUnit creates a new instance for every test, so the engine is reset here, before the
            // host exists, so that no test starts from engine state left by the previous one.
            Engine.Reset();
            // The host is only constructed here; each test calls Start itself. This lets a test
            // prepare static state first, as the platform achievements test does when it clears
            // the recorded progress before starting.
            _host = new GameHost(_dataPath);
        }

        [Fact]
        public void DailyBonusCardClaimsOneRewardADayAndTheNextEarlyForDiamonds()
        {
            // A fresh game starts with 0 diamonds, so each claim below moves the currency text by
            // exactly one reward, and each purchase by exactly one price.
            _host.Start();
            // The badges of the daily bonus button and the menu button show the claimable day.
            Assert.True(Badge("SideMenu/DailyLoginButton/Notification"));
            Assert.True(Badge("SideMenu/ToggleButton/Notification"));

            // Opening the daily bonus screen needs two taps: the side menu button, then the card
            // element inside the screen.
            Tap("SideMenu/DailyLoginButton");
            Tap("SideMenu/Screens/ViewDailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Assert.Contains(Card + "RevealedReward(Clone): button interactable", _host.Print());

            // Claiming the first day raises the diamonds from 0 to 5 and disables that slot's
            // button, so the same day cannot be claimed twice.
            Tap(Card + "RevealedReward(Clone)");
            string screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.Contains(Card + "RevealedReward(Clone): button not interactable", screen);
            // The wait lets the badge's animator take its new state before Badge reads the
            // "Visible" parameter.
            _host.Command("wait 1");
            Assert.False(Badge("SideMenu/DailyLoginButton/Notification"));

            // The second day is due tomorrow: its tap offers it for diamonds.
            Tap(Card + "RevealedReward(Clone)[2]");
            // The purchase popup needs a frame to appear before its price can be read from the
            // screen.
            _host.Command("wait 1");
            Assert.Contains("BuyDailyBonusRewardPopup(Clone)/CostsButton/_diamondCostsText: text \"5\"", _host.Print());
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            // Paying the 5-diamond price takes the stock from 5 to 0. The second tap on the same
            // slot then claims the bought day, which brings it back to 5.
            _host.Command("wait 2");
            Assert.Contains("_hardCurrencyText: text \"0\"", _host.Print());
            Tap(Card + "RevealedReward(Clone)[2]");
            Assert.Contains("_hardCurrencyText: text \"5\"", _host.Print());

            // The third reward is hidden: paying reveals it, then it is claimed.
            Tap(Card + "HiddenReward(Clone)");
            _host.Command("wait 1");
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            _host.Command("wait 2");
            Tap(Card + "HiddenReward(Clone)");
            screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.Contains(Card + "HiddenReward(Clone): button not interactable", screen);

            // The restart reloads everything from the data folder, so the assertions below check
            // saved state rather than memory.
            _host.Command("quit");
            _host.Command("start");

            // Main() is resolved again after the restart because the scene and its container were
            // rebuilt.
            DailyBonusCardData card = Main().Resolve<DailyBonusDataRepository>().Data.MonthlyDailyBonusCard;
            Assert.Equal(3, card.RewardsClaimedAmount);
            Assert.False(card.DailyBonusClaimable);
            // Buying days early does not move the real schedule: the next free reward is still due
            // tomorrow by the time sync service's clock.
            Assert.Equal(TimeSyncService.Instance.Today.AddDays(1), card.NextRewardOn);
            Assert.Contains("_hardCurrencyText: text \"5\"", _host.Print());
        }

        [Fact]
        public void AchievementsFollowTheKingdomAndAreClaimedForDiamonds()
        {
            _host.Start();
            // Full path of the first achievement panel. A bracketed index, as in [3], reaches
            // later panels.
            const string Panel = "SideMenu/Screens/ViewAchievementsScreen(Clone)/content/AchievementPanel(Clone)";

            // One town built already completes the first level of "build towns": the badge shows it.
            Assert.True(Badge("SideMenu/AchievementButton/Notification"));
            Tap("SideMenu/AchievementButton");
            string screen = _host.Print();
            Assert.Contains(Panel + "/nameText: text \"Founder\"", screen);
            Assert.Contains(Panel + "/claimButton: button interactable", screen);
            // At the start only the first panel has a claim button; the second panel has none.
            Assert.DoesNotContain(Panel + "[2]/claimButton", screen);

            // Claiming Founder pays 5 diamonds (0 to 5). It also removes that panel's claim button
            // and clears the badge.
            Tap(Panel + "/claimButton");
            _host.Command("wait 1");
            screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.DoesNotContain(Panel + "/claimButton", screen);
            Assert.False(Badge("SideMenu/AchievementButton/Notification"));

            // Taps on the producer panel's tap button count towards "busy hands" (5 for its first
            // level); the checker reads the count on a tap's message, before that tap is counted.
            Tap("FarmTutorial");
            _host.Command("wait 1");
            Tap("Canvas/BuildProducer/Panel/_buildButton");
            _host.Command("wait 1");
            // Six taps, not five: because each tap's message carries the count from before that
            // tap, the checker sees 0 to 5 over the six taps and reaches the first level's 5 only
            // on the sixth.
            for (int i = 0; i < 6; i++)
            {
                Tap("Canvas/ProducerDetails/Panel/_tapButton");
            }
            _host.Command("wait 1");
            Assert.True(Badge("SideMenu/AchievementButton/Notification"));
            Assert.Contains(Panel + "[3]/nameText: text \"Busy hands\"", _host.Print());
            // Claiming "Busy hands" adds another 5 diamonds: 5 + 5 = 10.
            Tap(Panel + "[3]/claimButton");
            Assert.Contains("_hardCurrencyText: text \"10\"", _host.Print());

            _host.Command("quit");
            _host.Command("start");
            Achievements achievements = Main().Resolve<Achievements>();
            // Six taps are saved as a progress of 5, which matches each message carrying the count
            // from before its own tap.
            Assert.Equal(5, achievements.ProgressOf(Achievements.ACHIEVEMENT_TAPS_ON_TAP_BUTTON));
            Assert.False(achievements.HasClaimableAchievements);
            // The two completed achievements are Founder and Busy hands, both already claimed, so
            // nothing remains claimable.
            Assert.Equal(2, achievements.AmountCompleted);
        }

        [Fact]
        public void RewardBundleIsGrantedAsItsTypesSayAndSaved()
        {
            _host.Start();
            DiContainer main = Main();
            KingdomData kingdom = main.Resolve<KingdomDataRepository>().Data;
            // One bundle holds one entry for each reward type, so a single ClaimReward call must
            // route every entry to its own store.
            var reward = new RewardConfig();
            reward.Rewards[RewardType.BuildingMaterial] = 10;
            // A fractional amount. Starting from 0, the test expects 2.1 diamonds to appear as 3
            // on screen.
            reward.Rewards[RewardType.Diamonds] = 2.1;
            reward.Rewards[RewardType.EventfulDays] = 1;
            reward.Rewards[RewardType.RegionTimeWarp] = 2;
            reward.Rewards[RewardType.TownTimeWarp] = 3;
            reward.Rewards[RewardType.RetrainWorkers] = 4;
            reward.Rewards[RewardType.AdditionalBossTownHours] = 1.5;
            reward.Rewards[RewardType.ProducerCardFragment] = 1;
            reward.Rewards[RewardType.PremiumTime] = 3600;
            BossTownData boss = main.Resolve<BossTownDataRepository>().Data.GetBossTownData(BossTownType.GrasSettingBoss);
            // The boss town's next-session time is recorded before the claim, to show that the 1.5
            // extra hours do not change it.
            double bossSeconds = boss.TimeForNextSessionInSeconds;

            // The claim goes directly through the service; no tap and no explicit save is
            // involved.
            main.Resolve<RewardService>().ClaimReward(reward);

            Assert.Equal(10, kingdom.TownBuildCurrencyAmount);
            Assert.Contains("_hardCurrencyText: text \"3\"", _host.Print());
            InventoryService inventory = main.Resolve<InventoryService>();
            Assert.Equal(1, inventory.GetDataOf(InventoryItemType.EventfulDays).Amount);
            Assert.Equal(2, inventory.GetDataOf(InventoryItemType.RegionTimeWarp).Amount);
            Assert.Equal(3, inventory.GetDataOf(InventoryItemType.TownTimeWarp).Amount);
            Assert.Equal(4, inventory.GetDataOf(InventoryItemType.RetrainWorkers).Amount);
            // The first town is no boss town: its hours have nowhere to go.
            Assert.Equal(bossSeconds, boss.TimeForNextSessionInSeconds);
            // The game has exactly one blueprint, and the single fragment adds exactly one found
            // part to it.
            Assert.Single(main.Resolve<BluePrintService>().All.Single().FoundParts);
            // 3600 of PremiumTime is enough for the premium bonus to be active straight after the
            // claim.
            Assert.True(main.Resolve<PremiumTimeService>().IsBonusActive);

            // The claim saves silently: a restart finds it all.
            _host.Command("quit");
            _host.Command("start");
            main = Main();
            Assert.Equal(10, main.Resolve<KingdomDataRepository>().Data.TownBuildCurrencyAmount);
            Assert.Equal(3, main.Resolve<InventoryService>().GetDataOf(InventoryItemType.TownTimeWarp).Amount);
            Assert.Single(main.Resolve<BluePrintService>().All.Single().FoundParts);
            Assert.True(main.Resolve<PremiumTimeService>().IsBonusActive);
            Assert.Contains("_hardCurrencyText: text \"3\"", _host.Print());
        }

        [Fact]
        public void BlueprintIsCollectedAssembledFinishedWithDiamondsAndBoostsItsProducer()
        {
            _host.Start();
            // Path prefix of the single blueprint view on the blueprints screen.
            const string View = "SideMenu/Screens/ViewBluePrintsScreen(Clone)/content/BluePrintView(Clone)/";
            DiContainer main = Main();
            // Fragments come with the church step's reward and the daily bonus days 4 to 6.
            SolveTutorial();
            // Day 1 is claimed free and the five named slots are bought, covering days 1 to 6.
            // Together with the church step, this yields the 4 fragments asserted next.
            ClaimDailyBonusDays("RevealedReward(Clone)[2]", "HiddenReward(Clone)", "RevealedReward(Clone)[3]", "HiddenReward(Clone)[2]", "RevealedReward(Clone)[4]");
            Assert.Equal(4, main.Resolve<BluePrintService>().All.Single().FoundParts.Count());
            Assert.Contains("_hardCurrencyText: text \"60\"", _host.Print());
            // The extra 940 brings the stock to exactly 1000. That round figure lets the later
            // assertion compute the expected balance as 1000 minus the price read from screen.
            main.Resolve<HardCurrencyService>().AddHardCurrency(940);

            Tap("SideMenu/BluePrintButton");
            Assert.Contains(View + "AssembleButton: button interactable", _host.Print());
            // Assembling replaces the assemble button with a timer and a pay button that finishes
            // the assembly early.
            Tap(View + "AssembleButton");
            string screen = _host.Print();
            Assert.Contains(View + "PayButton: button interactable", screen);
            Assert.DoesNotContain(View + "AssembleButton", screen);
            Assert.Contains(View + "timer", screen);

            Tap(View + "PayButton");
            _host.Command("wait 1");
            screen = _host.Print();
            // The price is read from the popup, not fixed in the test. Splitting on the quote
            // character and taking element 1 extracts the number: a line ending in text "250"
            // would give 250.
            string costs = screen.Split('\n').Single(l => l.StartsWith("FinishBlueprintAssemblyPopup(Clone)/CostsButton/_diamondCostsText"));
            int price = int.Parse(costs.Split('"')[1]);
            // The price must be at least 1 and at most 999, so that the 1000 in stock can always
            // pay it and the balance check below stays meaningful.
            Assert.InRange(price, 1, 999);
            Tap("FinishBlueprintAssemblyPopup(Clone)/CostsButton");
            _host.Command("wait 2");
            screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"" + (1000 - price) + "\"", screen);
            Assert.Contains(View + "ClaimButton: button interactable", screen);

            // Claiming the finished blueprint removes its claim button and gives the farm an
            // active blueprint boost.
            Tap(View + "ClaimButton");
            Assert.DoesNotContain(View + "ClaimButton", _host.Print());
            ProducerBluePrintService boosts = main.Resolve<ProducerBluePrintService>();
            Assert.True(boosts.HasActiveBluePrint(ProducerType.Farm));
            ProducerData farm = main.Resolve<KingdomDataRepository>().Data.GetRegionDataOfType(RegionName.GrasRegion)
                .GetTownDataOfLocation("GrasSettingTown2").GetProducerDataOfLocation(ProducerType.Farm);
            // The boost counts from the last visual upgrade level of the producer on.
            Assert.Equal(1f, boosts.ProducerBoost(farm));
            // Index 2 of the producer's visual upgrade levels from the config. Setting the farm's
            // output level to it doubles the boost from 1 to 2.
            farm.OutputLevel = main.Resolve<ConfigService>().ProducerVisualUpgradeLevel(farm)[2];
            Assert.Equal(2f, boosts.ProducerBoost(farm));
        }

        [Fact]
        public void TutorialGuidesTheFirstStepsUnlocksRewardsAndStaysSolved()
        {
            _host.Start();
            string screen = _host.Print();
            // On a fresh start, only the tutorial notification and the menu toggle are usable; the
            // world map button stays locked until the first step is solved.
            Assert.Contains("TutorialNotification(Clone)/_button: button interactable", screen);
            Assert.Contains("SideMenu/WorldMapButton: button not interactable", screen);
            Assert.Contains("SideMenu/ToggleButton: button interactable", screen);

            // The key step waits for its notification; while its popup is open everything else is
            // blocked, and it closes on a background tap.
            Tap("Canvas/Notifications/_container/TutorialNotification(Clone)/_button");
            _host.Command("wait 1");
            screen = _host.Print();
            Assert.Contains("WelcomePopup(Clone)/_backgroundButton: button interactable", screen);
            Assert.Contains("SideMenu/ToggleButton: button not interactable", screen);
            Assert.Contains("SideMenu/AchievementButton: button not interactable", screen);
            // Premium time is already running while the welcome popup is open.
            Assert.True(Main().Resolve<PremiumTimeService>().IsBonusActive);
            // A tap on the popup's background solves the step and closes the popup. The wait lets
            // the buttons it blocked become usable again.
            Tap("WelcomePopup(Clone)/_backgroundButton");
            _host.Command("wait 1");
            screen = _host.Print();
            Assert.DoesNotContain("WelcomePopup(Clone)", screen);
            Assert.Contains("SideMenu/ToggleButton: button interactable", screen);
            Assert.Contains("SideMenu/AchievementButton: button interactable", screen);
            // The town's money shows 100 straight after the welcome closes. After the "wait 3"
            // below, it shows 150.
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"100\"", screen);
            // Its display time over, the tapped notification slides away; the welcome's money has come.
            _host.Command("wait 3");
            Assert.DoesNotContain("TutorialNotification(Clone)", _host.Print());
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"150\"", _host.Print());
            Assert.Contains("SideMenu/WorldMapButton: button interactable", screen);

            // Solving it starts the next step at once; that one carries a reward.
            Assert.Contains("BuildChurchPopup(Clone)/_backgroundButton: button interactable", screen);
            // Closing the church popup solves that step and pays its reward: 20 diamonds, starting
            // from 0.
            Tap("BuildChurchPopup(Clone)/_backgroundButton");
            _host.Command("wait 1");
            Assert.Contains("_hardCurrencyText: text \"20\"", _host.Print());

            _host.Command("quit");
            _host.Command("start");
            screen = _host.Print();
            Assert.DoesNotContain("TutorialNotification(Clone)", screen);
            // "Popup(Clone)" matches the name of every popup, so this checks that no popup of any
            // kind comes back after the restart.
            Assert.DoesNotContain("Popup(Clone)", screen);
            Assert.Contains("SideMenu/WorldMapButton: button interactable", screen);
            Assert.Contains("_hardCurrencyText: text \"20\"", screen);
            TutorialsData tutorials = Main().Resolve<KingdomDataRepository>().Data.TutorialsData;
            // Every tutorial step is saved as solved, and no key step remains current.
            Assert.True(tutorials.TutorialDatas.All(t => t.Solved));
            Assert.Null(tutorials.CurrentKeyTutorial);
        }

        [Fact]
        public void BossTownRunsOnItsTimerPaysRewardsUnlocksTheNextRegionAndResets()
        {
            _host.Start();
            // SolveTutorial leaves the church step's 20 diamonds in stock, which the diamond
            // totals below build on.
            SolveTutorial();
            RegionData region = Main().Resolve<KingdomDataRepository>().Data.GetRegionDataOfType(RegionName.GrasRegion);
            // Building material: 1 from the first town's level 1 (its farm's glory), 10 from daily
            // bonus day 4; the second town costs 10, the boss town beside it 1.
            BuildWithWorkers("FarmTutorial");
            // The first town can take up to 150 simulated seconds to reach level 1.
            WaitForLevel(region.GetTownDataOfLocation("GrasSettingTown1"), 1, 150);
            ClaimDailyBonusDays("RevealedReward(Clone)[2]", "HiddenReward(Clone)", "RevealedReward(Clone)[3]");
            Tap("SideMenu/WorldMapButton");
            _host.Command("wait 3");
            // Each location is built the same way: tap its reachable spot, submit the build popup,
            // wait out the construction, then finish it.
            foreach (string location in new[] { "GrasSettingTown2", "GrasSettingBoss1" })
            {
                Tap(location + "/Reachable");
                _host.Command("wait 1");
                Tap("BuildTownPopupViewModel(Clone)/_submitButton");
                _host.Command("wait 6");
                Tap(location + "/UnderConstruction/_finishBuildingButton");
                _host.Command("wait 1");
            }
            Assert.Contains("GrasSettingBoss1/Built/_enterTownButton: button interactable", _host.Print());
            // Before any session, the boss town timer shows one minute, 00:01:00, which is 60
            // seconds.
            Assert.Contains("BossTown/Timer/_text: text \"00:01:00\"", _host.Print());

            // Extra time for diamonds goes to the next session while none runs.
            Tap("BossTown/AddTimeButton/_button");
            _host.Command("wait 1");
            Assert.Contains("AddBossTownTimePopup(Clone)/CostsButton/_diamondCostsText: text \"10\"", _host.Print());
            Tap("AddBossTownTimePopup(Clone)/CostsButton");
            _host.Command("wait 1");
            // Buying extra time raises the timer from 60 s to 180 s, so the purchase adds 120 s to
            // the next session.
            Assert.Equal(180, TimerSeconds());

            // The boss town's first level, from its mine's glory, starts its session.
            TownData town = region.GetTownDataOfLocation("GrasSettingBoss1");
            BossTownData boss = Main().Resolve<BossTownDataRepository>().Data.GetBossTownData(BossTownType.GrasSettingBoss);
            Tap("GrasSettingBoss1/Built");
            _host.Command("wait 3");
            // Entering the boss town shows 13 diamonds, what remains after the 10-diamond time
            // purchase.
            Assert.Contains("_hardCurrencyText: text \"13\"", _host.Print());
            BuildWithWorkers("Mine");
            WaitForLevel(town, 1, 150);
            // Reaching the boss town's level 1 is what switches its session on.
            Assert.True(boss.Active);

            // Its notification opens the rewards popup: level rewards, once each per session; the
            // unlock level opens the next region.
            const string Entries = "BossTownRewardsPopup(Clone)/Entries/Content/";
            const string Notification = "Canvas/Notifications/_container/BossTownRewardNotification(Clone)/_button";
            // Exceptions logged while the rewards popup opens are collected here, so the test
            // fails on a logged exception even though no C# exception reaches it.
            var exceptions = new System.Collections.Generic.List<string>();
            Action<LogType, string> listener = (type, message) => { if (type == LogType.Exception) exceptions.Add(message); };
            Debug.logged += listener;
            Tap(Notification);
            _host.Command("wait 1");
            // The listener is removed straight after the popup opens, so later log output is not
            // collected.
            Debug.logged -= listener;
            Assert.Empty(exceptions);
            string screen = _host.Print();
            Assert.Contains(Entries + "BossTownDefaultRewardEntry(Clone)/_button", screen);
            Assert.Contains(Entries + "BossTownUnlockRegionRewardEntry(Clone)/_button", screen);
            Assert.Contains(Entries + "BossTownDefaultRewardEntry(Clone)[2]/_button", screen);
            // The same entry is tapped twice; the total of 26 asserted below shows the second tap
            // pays nothing.
            Tap(Entries + "BossTownDefaultRewardEntry(Clone)/_button");
            Tap(Entries + "BossTownDefaultRewardEntry(Clone)/_button");
            Tap(Entries + "BossTownDefaultRewardEntry(Clone)[2]/_button");
            // 13, the level's 3 and its reward's 10.
            Assert.Contains("_hardCurrencyText: text \"26\"", _host.Print());
            Tap(Entries + "BossTownUnlockRegionRewardEntry(Clone)/_button");
            // Tapping the unlock entry at level 1 must not unlock the next region, because the
            // unlock needs a higher level.
            Assert.False(boss.NextSettingUnlocked, "unlocked below its level");
            Tap("BossTownRewardsPopup(Clone)/CloseButton");
            _host.Command("wait 1");
            Assert.DoesNotContain("BossTownRewardsPopup(Clone)", _host.Print());

            // The level's money goes to the mine's upgrades: level 2 comes within the session.
            Tap("Mine");
            _host.Command("wait 1");
            // One worker upgrade followed by five output upgrades spends the level's money on the
            // mine, which lets level 2 come within the session.
            Tap("Canvas/ProducerDetails/Panel/_upgradeWorkerLevelButton");
            for (int i = 0; i < 5; i++)
            {
                Tap("Canvas/ProducerDetails/Panel/_upgradeOutputLevelButton");
            }
            // Level 2 is allowed up to 120 simulated seconds.
            WaitForLevel(town, 2, 120);
            Tap(Notification);
            _host.Command("wait 1");
            // The level-2 reward is extra hours (36 s), given to this running session.
            DateTime end = boss.TimeOfReset;
            Tap(Entries + "BossTownDefaultRewardEntry(Clone)[2]/_button");
            // The third argument is the precision: both values are rounded to 3 decimal places
            // before they are compared.
            Assert.Equal(36, (boss.TimeOfReset - end).TotalSeconds, 3);
            Tap(Entries + "BossTownUnlockRegionRewardEntry(Clone)/_button");
            Assert.True(boss.NextSettingUnlocked);
            // The stock goes from 26 to 29 between level 1's claims and this point.
            Assert.Contains("_hardCurrencyText: text \"29\"", _host.Print());
            Tap("BossTownRewardsPopup(Clone)/CloseButton");
            _host.Command("wait 1");
            Assert.DoesNotContain("BossTownRewardsPopup(Clone)", _host.Print());
            // Nothing left to claim: the notification slides away.
            _host.Command("wait 2");
            Assert.DoesNotContain("BossTownRewardNotification(Clone)", _host.Print());
            // The map's timer: the session's 180 s and the 36 s, less the minute since level 1.
            Tap("SideMenu/WorldMapButton");
            _host.Command("wait 1");
            // The expected value is 180 + 36 - 60 = 156 s. The range of 155 to 157 absorbs a
            // second either way from frame timing.
            Assert.InRange(TimerSeconds(), 155, 157);

            // When the timer ends, the kingdom view resets the town; the unlock and best level stay.
            _host.Command("wait 170");
            Assert.False(boss.Active, "still active after its time");
            Assert.Equal(0, boss.CurrentBossTownLevel);
            Assert.Equal(2, boss.HighestLevelReached);
            Assert.True(boss.NextSettingUnlocked);
            // After the reset, the level rewards become claimable again; only the unlock and the
            // highest level reached are kept.
            Assert.False(boss.IsRewardOfLevelClaimed(1));
            // After the reset, the map timer shows the 60-second default again instead of the 180
            // s bought earlier.
            Assert.Equal(60, TimerSeconds());
        }

        [Fact]
        public void BuyingADayWithoutEnoughDiamondsOpensTheShopAndLeavesTheDayLocked()
        {
            _host.Start();
            Tap("SideMenu/DailyLoginButton");
            Tap("SideMenu/Screens/ViewDailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Tap(Card + "RevealedReward(Clone)");
            // Spending 1 of the 5 diamonds from day 1 leaves 4, which is one short of the
            // 5-diamond price.
            Main().Resolve<HardCurrencyService>().RequestHardCurrency(1);

            Tap(Card + "RevealedReward(Clone)[2]");
            _host.Command("wait 1");
            // When payment is not possible, the purchase popup closes and the shop screen opens
            // instead.
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            _host.Command("wait 2");

            string screen = _host.Print();
            Assert.DoesNotContain("BuyDailyBonusRewardPopup(Clone)", screen);
            Assert.Contains("SideMenu/Screens/ShopScreen(Clone)", screen);
            DailyBonusCardData card = Main().Resolve<DailyBonusDataRepository>().Data.MonthlyDailyBonusCard;
            Assert.False(card.DailyBonusClaimable);
            Assert.Equal(1, card.RewardsClaimedAmount);
            // The 4 diamonds are untouched and only day 1 counts as claimed, so the failed
            // purchase charged nothing and unlocked nothing.
            Assert.Equal(4, Main().Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        [Fact]
        public void AnExpiredCardGivesNothingAndTheMonthlyCardIsRenewed()
        {
            _host.Start();
            DiContainer main = Main();
            DailyBonusData data = main.Resolve<DailyBonusDataRepository>().Data;
            DailyBonusCardData card = data.MonthlyDailyBonusCard;
            Assert.True(card.DailyBonusClaimable);

            // What the repository does once the card's end date has passed.
            card.Expired = true;

            // Claiming an expired card returns false and pays nothing. The card moves to the
            // former slot, and a new claimable card with no claimed rewards takes its place.
            Assert.False(main.Resolve<DailyBonusService>().Claim(card));
            Assert.Equal(0, main.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            Assert.Same(card, data.FormerMonthlyDailyBonusCard);
            Assert.NotSame(card, data.MonthlyDailyBonusCard);
            Assert.True(data.MonthlyDailyBonusCard.DailyBonusClaimable);
            Assert.Equal(0, data.MonthlyDailyBonusCard.RewardsClaimedAmount);
        }

        [Fact]
        public void EmptyRewardsGrantNothingAndFragmentsStopOnceTheBlueprintIsWhole()
        {
            _host.Start();
            DiContainer main = Main();
            KingdomData kingdom = main.Resolve<KingdomDataRepository>().Data;
            var nothing = new RewardConfig();
            // A negative diamond amount and a zero material amount are both ignored: the stocks
            // stay at 0 rather than going below it.
            nothing.Rewards[RewardType.Diamonds] = -5;
            nothing.Rewards[RewardType.BuildingMaterial] = 0;
            main.Resolve<RewardService>().ClaimReward(nothing);
            Assert.Equal(0, kingdom.HardCurrencyStock);
            Assert.Equal(0, kingdom.TownBuildCurrencyAmount);

            var fragment = new RewardConfig();
            fragment.Rewards[RewardType.ProducerCardFragment] = 1;
            BluePrint bluePrint = main.Resolve<BluePrintService>().All.Single();
            // Five fragment claims on a blueprint that needs four parts. The fifth claim adds
            // nothing, so the part count stays at 4.
            for (int i = 0; i < 5; i++)
            {
                main.Resolve<RewardService>().ClaimReward(fragment);
            }
            Assert.True(bluePrint.IsComplete);
            Assert.Equal(4, bluePrint.FoundParts.Count());
        }

        [Fact]
        public void ASolvedStepPaysItsRewardOnceAndSolvingAllClosesTheOpenSteps()
        {
            _host.Start();
            SolveTutorial();
            DiContainer main = Main();
            TutorialService tutorials = main.Resolve<TutorialService>();
            TutorialsData data = main.Resolve<KingdomDataRepository>().Data.TutorialsData;
            // The church step has already been solved through taps. Solving it again through the
            // service leaves the stock at 20, so its reward is paid only once.
            tutorials.SolveTutorial(data.TutorialDatas.Single(t => t.TemplateID == "BuildChruchInFirstTownPopup"));
            Assert.Equal(20, main.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);

            // A new game: the key step waits behind its notification; solving all closes what is open.
            _host.Command("quit");
            // The data folder is deleted and recreated between quit and start, so the next start
            // begins a new game in an empty folder.
            Directory.Delete(_dataPath, true);
            Directory.CreateDirectory(_dataPath);
            _host.Command("start");
            Tap("Canvas/Notifications/_container/TutorialNotification(Clone)/_button");
            Assert.Contains("WelcomePopup(Clone)", _host.Print());
            // SolveTutorials, called while the welcome popup is open, closes that popup, keeps the
            // church popup from opening, and still pays the church step's 20 diamonds.
            Main().Resolve<TutorialService>().SolveTutorials();
            _host.Command("wait 1");
            string screen = _host.Print();
            Assert.DoesNotContain("WelcomePopup(Clone)", screen);
            Assert.DoesNotContain("BuildChurchPopup(Clone)", screen);
            Assert.Contains("_hardCurrencyText: text \"20\"", screen);
            Assert.True(Main().Resolve<KingdomDataRepository>().Data.TutorialsData.TutorialDatas.All(t => t.Solved));
        }

        /// <summary>The boss town timer on screen, in seconds.</summary>
        private int TimerSeconds()
        {
            // Prefix of the timer's screen line. The value follows it and ends at the closing
            // quote.
            const string Timer = "BossTown/Timer/_text: text \"";
            // Single fails the test unless exactly one timer line is on screen, which happens only
            // when the boss town timer is visible, for example on the world map.
            string line = _host.Print().Split('\n').Single(l => l.StartsWith(Timer));
            // The text is parsed as a TimeSpan: "00:02:36" becomes 156. The cast to int drops any
            // fraction of a second.
            return (int)TimeSpan.Parse(line.Substring(Timer.Length).TrimEnd('"')).TotalSeconds;
        }

        [Fact]
        public void PlatformAchievementsGetTheProgressOnceSignedInShowTheirScreenAndSignOut()
        {
            // The platform knows the game's achievements, none reached yet.
            Social.ReportedProgress.Clear();
            GooglePlayGames.PlayGamesPlatform.IncrementedSteps.Clear();
            _host.Start();
            Tap("SideMenu/AchievementButton");
            SocialUser user = Main().Resolve<SocialUser>();
            Assert.False(user.SignedIn);
            // Until the player signs in, no progress is sent to the platform.
            Assert.Empty(GooglePlayGames.PlayGamesPlatform.IncrementedSteps);

            const string Screen = "SideMenu/Screens/ViewAchievementsScreen(Clone)/";
            Tap(Screen + "SignInOut/SignInOutButton");
            _host.Command("wait 1");
            Assert.True(user.SignedIn);
            Assert.True(user.SignInOnStart);
            // After sign-in, the button shows its sign-out text, and the choice to sign in on
            // start is stored.
            Assert.True(UnityEngine.EventSystems.UiHost.Find(Screen + "SignInOut/SignInOutButton/signOutText").activeSelf);
            // One town of 1, 2 and 3: 100 %, 50 % and 33 %.
            Assert.Equal(100, GooglePlayGames.PlayGamesPlatform.IncrementedSteps["YOUR_ACHIEVEMENT_ID_BUILDTOWNS_1"]);
            Assert.Equal(50, GooglePlayGames.PlayGamesPlatform.IncrementedSteps["YOUR_ACHIEVEMENT_ID_BUILDTOWNS_2"]);
            Assert.Equal(33, GooglePlayGames.PlayGamesPlatform.IncrementedSteps["YOUR_ACHIEVEMENT_ID_BUILDTOWNS_3"]);

            // This tap only has to find the button; opening the platform's achievement screen is
            // not checked further.
            Tap(Screen + "PlatformAchievementsButton");

            // Signing out also clears the sign-in-on-start choice, and the button switches back to
            // its sign-in text.
            Tap(Screen + "SignInOut/SignInOutButton");
            _host.Command("wait 1");
            Assert.False(user.SignedIn);
            Assert.False(user.SignInOnStart);
            Assert.True(UnityEngine.EventSystems.UiHost.Find(Screen + "SignInOut/SignInOutButton/signInText").activeSelf);
        }

        /// <summary>
        /// The popups must be dismissed in this order, because each one appears only after the
        /// previous one has closed. The rating and promotion popups come between the tutorial
        /// steps.
        /// </summary>
        private void SolveTutorial()
        {
            Tap("Canvas/Notifications/_container/TutorialNotification(Clone)/_button");
            Tap("WelcomePopup(Clone)/_backgroundButton");
            _host.Command("wait 1");
            // The first step is followed by the rating question.
            Tap("RatingPopup(Clone)/_laterButton");
            _host.Command("wait 1");
            Tap("BuildChurchPopup(Clone)/_backgroundButton");
            _host.Command("wait 1");
            // The church step is followed by the promotion of another game.
            Tap("PromoPopup(Clone)/closeButton");
            _host.Command("wait 1");
        }

        /// <summary>Builds the producer and raises its worker level three times.</summary>
        private void BuildWithWorkers(string building)
        {
            // The first tap opens the build panel. After building, the producer panel shows the
            // worker upgrade button that the loop taps.
            Tap(building);
            _host.Command("wait 1");
            Tap("Canvas/BuildProducer/Panel/_buildButton");
            _host.Command("wait 1");
            for (int i = 0; i < 3; i++)
            {
                Tap("Canvas/ProducerDetails/Panel/_upgradeWorkerLevelButton");
            }
        }

        /// <summary>Waits until the town reaches the level, then a second, in which the level's notifications come.</summary>
        private void WaitForLevel(TownData town, int level, float seconds)
        {
            // Frames runs the game for up to the given number of seconds, stopping early once the
            // town has the level. The assertion then fails the test if time ran out first.
            _host.Frames(seconds, () => town.Level == level);
            Assert.Equal(level, town.Level);
            _host.Command("wait 1");
        }

        /// <summary>Claims today's reward of the daily bonus card and buys the given days early.</summary>
        private void ClaimDailyBonusDays(params string[] days)
        {
            // Day 1 is always claimed free first. Each named slot is then tapped to open its
            // purchase popup, paid for, and tapped a second time to claim the reward.
            Tap("SideMenu/DailyLoginButton");
            Tap("SideMenu/Screens/ViewDailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Tap(Card + "RevealedReward(Clone)");
            foreach (string day in days)
            {
                Tap(Card + day);
                _host.Command("wait 1");
                Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
                _host.Command("wait 2");
                Tap(Card + day);
            }
        }

        private static bool Badge(string path)
        {
            // The true argument also searches inactive children. Whether a badge shows is read
            // from the animator's "Visible" parameter, not from whether the object is active.
            return UnityEngine.EventSystems.UiHost.Find(path).GetComponentInChildren<Animator>(true).GetBool("Visible");
        }

        private void Tap(string path)
        {
            // A button that turns off on its own click answers "nothing to tap": the click still went out.
            Assert.DoesNotContain("no object", _host.Command("tap " + path));
        }

        private static DiContainer Main()
        {
            // Resolve the container again after every restart, because a restart replaces the
            // scene and its container.
            return Scene("Main");
        }

        private static DiContainer Scene(string sceneName)
        {
            // Single fails unless exactly one SceneContext belongs to the scene with the given
            // name.
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        public void Dispose()
        {
            // Stops the host, then deletes the test's data folder recursively.
            _host.Stop();
            Directory.Delete(_dataPath, true);
        }
    }
}
