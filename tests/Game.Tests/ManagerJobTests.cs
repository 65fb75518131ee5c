/*
 * Drives the game end to end through GameHost. Each test starts a fresh host on its own temporary
 * data folder and sets up diamonds, workers, money or a built producer as it needs. It then taps
 * object paths shown on the printed screen, waits game seconds, and checks both the screen text
 * and the data resolved from the Main and TownView scene containers. Taps go through the host's
 * command line and must come back as "tapped <path>", so a missing or blocked button fails at the
 * tap itself. Waits advance the host's frames, which lets timed bonuses, events, ad pauses and
 * offline time play out. Dispose stops the host and deletes the folder.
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
    /// The managers, power-ups, offline earnings, action events and video ads, each
    /// through the host's scenes and the real installers as the player uses them: start, tap, wait,
    /// read the screen and the game's data.
    /// </summary>
    public class ManagerJobTests : IDisposable
    {
        /// <summary>
        /// Unique per instance through the GUID; xUnit builds a new instance for every test, so
        /// each test's host starts on an empty folder with no save left by another test.
        /// </summary>
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "manager-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        /// <summary>
        /// Engine is reset first, then a host over the fresh folder is built and started, so every
        /// test body begins in an already running game.
        /// </summary>
        public ManagerJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
            _host.Start();
        }

        [Fact]
        public void HiredWorkerManagerDistributesTheWorkersAndAnExtraUseCostsDiamonds()
        {
            TownData town = Town.Resolve<TownData>();
            // The stock checks below imply the redeemed coupon leaves 300 diamonds: 300 − 100 for
            // the unlock gives the asserted 200, and 200 − 50 for the bought use gives 150.
            RedeemCoupon("MANA-GERS-0300");
            BuildFirstProducer();

            Tap("Canvas/WorkerManagerButton");
            Wait(1);
            Assert.Contains("UnlockManagerPopupUnlockDistributeWorkers(Clone)/_costsButton/_diamondCostsText: text \"100\"", Screen());
            Tap("UnlockManagerPopupUnlockDistributeWorkers(Clone)/_costsButton");
            Wait(2);

            // The unlock tap alone recruits the manager, takes the 100 diamonds shown on its
            // button, and replaces the unlock popup with the manager's own popup, whose use button
            // is ready.
            Assert.True(town.WorkerManagerData.Recruited);
            Assert.Equal(200, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            AssertShows("DistributeWorkersOfTownPopupViewModel(Clone)/_useButton: button interactable");
            string screen = Screen();
            Assert.DoesNotContain("UnlockManagerPopupUnlockDistributeWorkers(Clone)", screen);
            // Taken after the unlock, so the drop checked below is caused only by the use.
            double workersBefore = town.GetCurrency(SoftCurrency.Worker);

            Tap("DistributeWorkersOfTownPopupViewModel(Clone)/_useButton");
            Wait(2);

            // Distributing moves workers out of the town's free stock into producers, so the free
            // count falls, and the service records the first use.
            Assert.True(town.GetCurrency(SoftCurrency.Worker) < workersBefore);
            Assert.Equal(1, Town.Resolve<DistributeWorkersService>().GetManagerUseData().Uses);
            Assert.DoesNotContain("DistributeWorkersOfTownPopupViewModel(Clone)", Screen());

            // The one use of VIP level 0 is spent: the next one is bought with diamonds.
            Town.Resolve<SoftCurrencyService>().AddCurrency(town, SoftCurrency.Worker, 20);
            // The 20 workers are added so the manager has something to distribute; the refusal
            // test further down shows that it turns down a town with too few workers.
            Tap("Canvas/WorkerManagerButton");
            Wait(1);
            AssertShows("DistributeWorkersOfTownPopupViewModel(Clone)/_buyManagerUseButton/_diamondCostsText: text \"50\"");
            // With the free use spent, the popup offers only the 50-diamond buy button and no
            // longer shows the plain use button.
            Assert.DoesNotContain("DistributeWorkersOfTownPopupViewModel(Clone)/_useButton:", Screen());
            Tap("DistributeWorkersOfTownPopupViewModel(Clone)/_buyManagerUseButton");
            Wait(2);
            Assert.Equal(150, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            Assert.Equal(2, Town.Resolve<DistributeWorkersService>().GetManagerUseData().Uses);
        }

        [Fact]
        public void MaximizeEfficiencyUnlockedWithDiamondsRaisesTheOutputLevelsWithinTheTownsMoney()
        {
            TownData town = Town.Resolve<TownData>();
            RedeemCoupon("MANA-GERS-0300");
            ProducerData producer = BuildFirstProducer();
            // Money is added so the level-ups have something to spend; level and money are read
            // afterwards as the baseline for the comparisons.
            Town.Resolve<SoftCurrencyService>().AddCurrency(town, SoftCurrency.Money, 500);
            double money = town.GetCurrency(SoftCurrency.Money);
            int level = producer.OutputLevel;

            Tap("Canvas/MaximizeEfficiencyButton");
            Wait(1);
            Tap("UnlockManagerPopupUnlockMultiBuild(Clone)/_costsButton");
            Wait(2);

            Assert.True(town.MultiBuildUnlocked);
            Assert.Equal(200, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            AssertShows("TownMultiBuildPopupViewModel(Clone)/_useButton: button interactable");
            // Unlocking alone raises no level; only the use tap below spends the money.
            Assert.Equal(level, producer.OutputLevel);
            Tap("TownMultiBuildPopupViewModel(Clone)/_useButton");
            Wait(2);

            Assert.True(producer.OutputLevel > level);
            Assert.True(town.GetCurrency(SoftCurrency.Money) < money);
            // The use raises levels only as far as the town's money goes, never into a negative
            // balance.
            Assert.True(town.GetCurrency(SoftCurrency.Money) >= 0);
            Assert.Equal(1, Town.Resolve<MaximizeEfficiencyService>().GetManagerUseData().Uses);
        }

        [Fact]
        public void WorkerManagerBonusRaisesTheOutputUntilItEndsAndShowsAlreadyInUseMeanwhile()
        {
            TownData town = Town.Resolve<TownData>();
            // Overwrites one field of the settings object bound in the Main container. With
            // distribution switched off, the worker manager's button leads to
            // UseWorkerManagerPopup, which starts the output bonus, instead of the distribute
            // popup.
            JsonUtility.FromJsonOverwrite("{\"_useDistributeWorkersFunctionality\": false}", Base.Resolve<WorkerManagerService.Settings>());
            // Test 13 shows a fresh game at 0 diamonds, so 100 pays exactly for the unlock.
            Base.Resolve<HardCurrencyService>().AddHardCurrency(100);
            ProducerData producer = BuildFirstProducer();
            // One worker level gives the producer a labour rate above zero; without it the
            // doubling below could not be told apart from no change.
            Town.Resolve<ProducerUpgradeService>().UpgradeWorkerLevelOfProducer(producer);
            double labour = producer.ConstantLabourPerSecond;
            Assert.True(labour > 0);

            Tap("Canvas/WorkerManagerButton");
            Wait(1);
            Tap("UnlockManagerPopupUnlockDistributeWorkers(Clone)/_costsButton");
            Wait(2);
            Tap("UseWorkerManagerPopup(Clone)/_useButton");
            Wait(2);

            Assert.True(town.WorkerManagerData.BonusActive);
            // The last argument is the number of decimal places compared, which absorbs
            // floating-point rounding in the doubled rate.
            Assert.Equal(labour * 2, producer.ConstantLabourPerSecond, 6);
            // A second tap while the bonus runs opens the already-in-use popup instead of starting
            // it again.
            Tap("Canvas/WorkerManagerButton");
            Wait(2);
            AssertShows("WorkerManagerAlreadyInUsePopup(Clone)/Title: text \"The worker manager is already at work\"");

            // The host's config makes the bonus last 0.02 hours; when it ends the output falls back.
            Wait(75);
            // 0.02 hours is 72 s. From the use tap, 2 + 2 + 75 = 79 s have passed, so the bonus
            // has ended and the rate is back to the stored value.
            Assert.False(town.WorkerManagerData.BonusActive);
            Assert.Equal(labour, producer.ConstantLabourPerSecond, 6);
        }

        [Fact]
        public void RetrainWorkersWithNoItemLeftCostsDiamondsAndTakesBackTheTownsWorkers()
        {
            TownData town = Town.Resolve<TownData>();
            RedeemCoupon("MANA-GERS-0300");
            ProducerData producer = BuildFirstProducer();
            // Two worker upgrades take workers from the town, leaving fewer than 5 free; the
            // retrain should return all of them.
            Assert.True(Town.Resolve<ProducerUpgradeService>().MultipleWorkerUpgradesForProducer(producer, 2));
            Assert.True(town.GetCurrency(SoftCurrency.Worker) < 5);

            // With no retrain item in stock, only the diamond-cost button of the first inventory
            // item leads to the popup.
            Tap(RetrainItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            AssertShows("RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton/_diamondCostsText: text \"100\"");
            Tap("RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton");
            Wait(3);

            Assert.Equal(0, producer.WorkerLevel);
            // Retraining empties the producer and returns every worker, so the town's free count
            // is back to 5 and the header shows the same number.
            Assert.Equal(5, town.GetCurrency(SoftCurrency.Worker));
            Assert.Equal(200, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            AssertShows("Canvas/TownHeader/_workerText: text \"5\"");
            Assert.DoesNotContain("RetrieveAllWorkersOfTownPopupViewModel(Clone)", Screen());
        }

        [Fact]
        public void TimeWarpGivesTheTownTheMoneyOfTheWarpedTimeShownInTheAfterWarpPopup()
        {
            TownData town = Town.Resolve<TownData>();
            RedeemCoupon("MANA-GERS-0300");
            ProducerData producer = BuildFirstProducer();
            Town.Resolve<ProducerUpgradeService>().UpgradeWorkerLevelOfProducer(producer);
            // Lets the new labour produce for a moment so the town has production for the warp to
            // multiply.
            Wait(2);
            int level = town.Level;
            // The expected gain is computed before the warp from the same service the warp uses.
            // The check below uses ≥ because production keeps adding money during the waits around
            // the warp.
            double warped = Base.Resolve<TimeWarpService>().CalculateTownTimeWarpCurrencyGain(SoftCurrency.Money, town);
            Assert.True(warped > 0);

            Tap(TimeWarpItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            Tap("TimeWarpPopupTown(Clone)/_costsButton");
            Wait(4);
            AssertShows("AfterTimeWarpPopupTown(Clone)/_submitButton: button interactable");
            // 300 − 200 shows the warp cost 100 diamonds.
            Assert.Equal(200, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
            double money = town.GetCurrency(SoftCurrency.Money);
            Tap("AfterTimeWarpPopupTown(Clone)/_submitButton");
            Wait(1);

            Assert.True(town.GetCurrency(SoftCurrency.Money) - money >= warped);
            // The warped glory levels the town up; the level-up effects play and the item is free again.
            Assert.True(town.Level > level);
            // Once the after-warp popup is submitted, the inventory no longer counts any item as
            // in use.
            Assert.False(Base.Resolve<InventoryService>().IsItemCurrentlyUsed());
        }

        [Fact]
        public void EventfulDaysBringTheNextActionEventWithinSeconds()
        {
            Base.Resolve<HardCurrencyService>().AddHardCurrency(100);
            BuildFirstProducer();
            ActionEventsService events = Base.Resolve<ActionEventsService>();
            // Ten seconds pass without an event. Test 9 waits 32 s for one without the item, so
            // the event reached within 6 s below comes from the item's bonus.
            Wait(10);
            Assert.False(events.HasEvent);

            Tap(EventfulDaysItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            Tap("UseEventfulDaysPopup(Clone)/_costsButton");
            Wait(6);

            Assert.True(Base.Resolve<EventfulDaysService>().IsBonusActive);
            Assert.True(events.HasEvent);
        }

        [Fact]
        public void OfflineEarningsAfterAPauseAreShownAndDoubledByAnAd()
        {
            TownData town = Town.Resolve<TownData>();
            ProducerData producer = BuildFirstProducer();
            Town.Resolve<ProducerUpgradeService>().MultipleWorkerUpgradesForProducer(producer, 2);
            Wait(2);

            // The host answers each command with a status word; "paused" confirms the game saw the
            // pause.
            Assert.Equal("paused", _host.Command("pause"));
            double money = town.GetCurrency(SoftCurrency.Money);
            Wait(30);
            // While paused no frames earn, so the money is unchanged after 30 s.
            Assert.Equal(money, town.GetCurrency(SoftCurrency.Money));
            Assert.Equal("resumed", _host.Command("resume"));
            Wait(2);

            // After resuming, the earnings for the paused time wait in the town's offline data
            // instead of going straight to the money.
            double earned = town.OfflineTimeEarnings.Money;
            Assert.True(earned > 0);
            // The popup shows the earnings floored; for example, 37.8 earned is shown as "37".
            AssertShows("OfflineTimePopupViewModel(Clone)/_moneyAmountText: text \"" + Math.Floor(earned) + "\"");
            Tap("OfflineTimePopupViewModel(Clone)/_adButton/Button");
            Wait(1);
            // The alert popup must be confirmed before the ad plays and the shown amount doubles.
            Tap("VideoAdAlertPopup(Clone)/ApplyButton");
            Wait(2);
            AssertShows("OfflineTimePopupViewModel(Clone)/_moneyAmountText: text \"" + Math.Floor(2 * earned) + "\"");
            Assert.DoesNotContain("VideoAdAlertPopup(Clone)", Screen());
            money = town.GetCurrency(SoftCurrency.Money);
            Tap("OfflineTimePopupViewModel(Clone)/_collectButton");
            Wait(2);

            Assert.True(town.OfflineTimeEarnings.IsEmpty);
            // Collecting adds the doubled amount at once and clears the pending earnings; the
            // popup closes.
            Assert.Equal(money + 2 * earned, town.GetCurrency(SoftCurrency.Money), 6);
            // Screen() is passed as the failure message so a leftover popup shows up in the test
            // output.
            Assert.False(Screen().Contains("OfflineTimePopupViewModel(Clone)"), Screen());
        }

        // Paused while the production bonus runs: the seconds earn at the town's rate with the
        // bonus, scaled once by the config's offline factor (0.5).
        [Fact]
        public void OfflineEarningsWhileTheProductionBonusRunsKeepTheBonusRate()
        {
            TownData town = Town.Resolve<TownData>();
            ProducerData producer = BuildFirstProducer();
            Town.Resolve<ProducerUpgradeService>().MultipleWorkerUpgradesForProducer(producer, 2);
            Base.Resolve<ProductionBonusService>().GrantBonus();
            Wait(2);
            // The rate is read while the bonus is active, so it already includes the bonus.
            double rate = town.MoneyProductionPerSecond;

            Assert.Equal("paused", _host.Command("pause"));
            Wait(30);
            Assert.Equal("resumed", _host.Command("resume"));
            Wait(2);

            // The range allows about one second either way around the 30 s pause. For a rate of 10
            // per second it is 145 to 155, while a rate without the bonus would fall below it.
            Assert.InRange(town.OfflineTimeEarnings.Money, rate * 29 * 0.5, rate * 31 * 0.5);
        }

        [Fact]
        public void ActionEventAppearsOnAProducerItsNotificationOpensThePopupAndStartingItRaisesTheOutput()
        {
            ProducerData producer = BuildFirstProducer();
            ActionEventsService events = Base.Resolve<ActionEventsService>();
            ProducerOutputCalculationService output = Base.Resolve<ProducerOutputCalculationService>();
            // The tap factor is set to 1 before each calculation, so both outputs are computed
            // under the same factor and only the event makes the difference.
            producer.TapFactor = 1f;
            output.CalculateCurrencyOutput(producer);
            // TempMoneyPerTick is the output of that calculation, read as the baseline before any
            // event.
            double tapped = producer.TempMoneyPerTick;

            // 32 s is long enough for an action event to appear on its own. With a single producer
            // built, it must target that one.
            Wait(32);
            Assert.True(events.HasEvent);
            Assert.Same(producer, events.Event.Target);
            // Find returns the notification button's full path with its parents, whatever
            // container it sits in.
            string notification = Find("ActionEventNotification(Clone)/_button");
            Tap(notification);
            Wait(2);
            AssertShows("ActionEventPopupView(Clone)/_startButton: button interactable");
            Tap("ActionEventPopupView(Clone)/_startButton");
            Wait(2);

            Assert.True(events.IsEventActive);
            Assert.Equal(1, Base.Resolve<KingdomDataRepository>().Data.ActionEventsPlayed);
            Assert.DoesNotContain("ActionEventPopupView(Clone)", Screen());
            Assert.DoesNotContain("ActionEventNotification(Clone)", Screen());
            // Set again right before the second calculation, so it runs under the same factor as
            // the first, whatever the factor became in between.
            producer.TapFactor = 1f;
            output.CalculateCurrencyOutput(producer);
            Assert.True(producer.TempMoneyPerTick > tapped, producer.TempMoneyPerTick + " " + tapped);
        }

        [Fact]
        public void VideoAdProductionBonusFromTheNotificationRaisesTheOutputAndTheAdsOfADayRunOut()
        {
            // Builds through the tutorial's own buttons instead of BuildFirstProducer, so the
            // producer is the tutorial farm, looked up by its type below.
            Tap("FarmTutorial");
            Wait(1);
            Tap("Canvas/BuildProducer/Panel/_buildButton");
            Wait(1);
            Tap("Canvas/ProducerDetails/Panel/_upgradeWorkerLevelButton");
            Wait(1);
            ProducerData producer = Town.Resolve<TownData>().GetProducerDataOfLocation(ProducerType.FarmTutorial);
            double money = producer.ConstantMoneyPerTick;
            Assert.True(money > 0);

            Tap("Canvas/Notifications/_container/VideoAdBonusNotification(Clone)/_button");
            Wait(2);
            AssertShows("VideoAdBonusPopup(Clone)/_usesText: text \"3 videos left today\"");
            Tap("VideoAdBonusPopup(Clone)/_adButton/Button");
            Wait(1);
            AssertShows("VideoAdAlertPopup(Clone)/ApplyButton: button interactable");
            Tap("VideoAdAlertPopup(Clone)/ApplyButton");
            Wait(2);

            Assert.DoesNotContain("VideoAdAlertPopup(Clone)", Screen());
            Assert.True(Base.Resolve<ProductionBonusService>().IsBonusActive);
            // The first ad goes through the alert and sets VideoAdsPermited. Later ad taps, here
            // and in test 18, play without the alert popup.
            Assert.True(Base.Resolve<KingdomDataRepository>().Data.UserData.VideoAdsPermited);
            Assert.Equal(2 * money, producer.ConstantMoneyPerTick, 6);
            // The ad button stays disabled during the pause between ads.
            AssertShows("VideoAdBonusPopup(Clone)/_adButton/Button: button not interactable");

            // After the pause between ads, the day's other two; then none is left until tomorrow.
            Wait(30);
            Tap("VideoAdBonusPopup(Clone)/_adButton/Button");
            Wait(30);
            // Each Wait(30) outlasts the pause between ads, so the button is tappable again before
            // each tap.
            Tap("VideoAdBonusPopup(Clone)/_adButton/Button");
            Wait(30);
            AssertShows("VideoAdBonusPopup(Clone)/_usesText: text \"0 videos left today\"");
            AssertShows("VideoAdBonusPopup(Clone)/_adButton/Button: button not interactable");

            // Three ads of 60 s each: the bonus ends 180 s after the first; then the output falls back.
            Wait(100);
            // From the first ad's apply tap, 2 + 30 + 30 + 30 + 100 = 192 s have passed, past the
            // 180 s of three ads, so the bonus has ended and the output is back to its value
            // before the bonus.
            Assert.False(Base.Resolve<ProductionBonusService>().IsBonusActive);
            Assert.Equal(money, producer.ConstantMoneyPerTick, 6);
        }

        [Fact]
        public void CharityAdButtonShowsItsTextAndPlaysAnAd()
        {
            var log = new System.Collections.Generic.List<string>();
            Action<LogType, string> listener = (type, message) => log.Add(message);
            // The listener collects every logged message, so the check below can look for the
            // handler's line after the ad.
            Debug.logged += listener;
            try
            {
                Tap("SideMenu/CharityButton");
                Wait(1);
                AssertShows("LorbeTor(Clone)/txt_Question: text \"Watch a short video and we give 1 Coin to a good cause. Will you?\"");
                AssertShows("LorbeTor(Clone)/btn_Yes/txt_yes: text \"Watch the video\"");
                Tap("LorbeTor(Clone)/btn_Yes");
                Wait(1);
                // The log entry is the only sign checked that the ad was shown; the window stays
                // open until closed.
                Assert.Contains("[LorbeTorHandler: The ad was successfully shown.]", log);
                Tap("LorbeTor(Clone)/btn_Close");
                Wait(1);
                Assert.DoesNotContain("LorbeTor(Clone)", Screen());

                // Every language the handler maps has its entry: on a French device, the English text.
                _host.Command("quit");
                _host.Command("language French");
                _host.Command("start");
                Tap("SideMenu/CharityButton");
                Wait(1);
                AssertShows("LorbeTor(Clone)/txt_Question: text \"Watch a short video and we give 1 Coin to a good cause. Will you?\"");
                Tap("LorbeTor(Clone)/btn_Close");
                Wait(1);
                Assert.DoesNotContain("LorbeTor(Clone)", Screen());
            }
            finally
            {
                Debug.logged -= listener;
                // Undoes the language command whether or not an assertion failed, along with the
                // listener added above.
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        // Rules and error paths the jobs rest on
        [Fact]
        public void ManagersRefuseWithTooFewWorkersOrTooLittleMoneyAndAClosedSimulationChangesNothing()
        {
            TownData town = Town.Resolve<TownData>();
            SoftCurrencyService currencies = Town.Resolve<SoftCurrencyService>();
            // 200 diamonds cover both unlocks, each of which cost 100 in the tests above.
            Base.Resolve<HardCurrencyService>().AddHardCurrency(200);
            ProducerData producer = BuildFirstProducer();
            // Requesting the whole worker stock spends it to zero, so the manager unlocked next
            // has no workers to distribute.
            Assert.True(currencies.RequestCurrency(town, SoftCurrency.Worker, town.GetCurrency(SoftCurrency.Worker)));

            Tap("Canvas/WorkerManagerButton");
            Wait(1);
            Tap("UnlockManagerPopupUnlockDistributeWorkers(Clone)/_costsButton");
            Wait(2);
            Assert.True(town.WorkerManagerData.Recruited);
            // Instead of the distribute popup, an advisor popup about missing workers opens;
            // tapping its background closes it.
            Tap(Find("AdvisorPopupViewModelNotEnoughWorkersForDistribution(Clone)/_popupBackgroundButton"));
            Wait(2);

            currencies.AddCurrency(town, SoftCurrency.Worker, 10);
            Tap("Canvas/WorkerManagerButton");
            Wait(1);
            // Closing the popup without using the manager must leave everything as it was: no
            // worker moved, the 10 workers still free, no use counted.
            Tap("DistributeWorkersOfTownPopupViewModel(Clone)/_closeButton");
            Wait(2);
            Assert.Equal(0, producer.WorkerLevel);
            Assert.Equal(10, town.GetCurrency(SoftCurrency.Worker));
            Assert.Equal(0, Town.Resolve<DistributeWorkersService>().GetManagerUseData().Uses);
            Assert.DoesNotContain("DistributeWorkersOfTownPopupViewModel(Clone)", Screen());

            // Spending all the money makes the multi-build's level-ups unaffordable.
            Assert.True(currencies.RequestCurrency(town, SoftCurrency.Money, town.GetCurrency(SoftCurrency.Money)));
            Tap("Canvas/MaximizeEfficiencyButton");
            Wait(1);
            Tap("UnlockManagerPopupUnlockMultiBuild(Clone)/_costsButton");
            Wait(2);
            Assert.True(town.MultiBuildUnlocked);
            // Used only as a presence check, since Find fails when the advisor popup is not on the
            // screen.
            Find("AdvisorPopupViewModelNotEnoughMoneyForMultiBuild(Clone)");
            // BuildFirstProducer left the producer at level 1, and no level was bought.
            Assert.Equal(1, producer.OutputLevel);
        }

        [Fact]
        public void UnlockingAManagerWithTooFewDiamondsOpensTheShopAndUnlocksNothing()
        {
            TownData town = Town.Resolve<TownData>();
            // 50 diamonds are less than the 100 an unlock costs.
            Base.Resolve<HardCurrencyService>().AddHardCurrency(50);

            Tap("Canvas/MaximizeEfficiencyButton");
            Wait(1);
            Tap("UnlockManagerPopupUnlockMultiBuild(Clone)/_costsButton");
            Wait(2);

            Find("ShopScreen(Clone)/Title");
            Assert.False(town.MultiBuildUnlocked);
            // The failed purchase leaves the diamond stock untouched.
            Assert.Equal(50, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        [Fact]
        public void APowerUpInStockIsUsedFreeAndItsVipUsesRunOut()
        {
            TownData town = Town.Resolve<TownData>();
            Base.Resolve<HardCurrencyService>().AddHardCurrency(100);
            // Puts one retrain item in stock, so the popup offers the use button instead of a
            // diamond cost.
            Base.Resolve<InventoryService>().GetDataOf(InventoryItemType.RetrainWorkers).Amount = 1;
            ProducerData producer = BuildFirstProducer();
            ProducerUpgradeService upgrades = Town.Resolve<ProducerUpgradeService>();
            Assert.True(upgrades.MultipleWorkerUpgradesForProducer(producer, 2));
            Wait(1);
            AssertShows(RetrainItem + "/_itemAmountPanel/_itemAmountText: text \"1\"");

            Tap(RetrainItem + "/_useButtonPanel/_useButton");
            Wait(1);
            // With an item in stock, the popup has no cost button.
            Assert.DoesNotContain("RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton:", Screen());
            Tap("RetrieveAllWorkersOfTownPopupViewModel(Clone)/_useButton");
            Wait(3);
            Assert.Equal(0, producer.WorkerLevel);
            Assert.Equal(0, Base.Resolve<InventoryService>().GetDataOf(InventoryItemType.RetrainWorkers).Amount);
            // The item is spent, not diamonds: the stock stays at the 100 added.
            Assert.Equal(100, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);

            // VIP level 0 gives one use a day: the next one can't be bought.
            Assert.True(upgrades.MultipleWorkerUpgradesForProducer(producer, 2));
            Tap(RetrainItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            // The free use of the day is gone, so the cost button is disabled.
            AssertShows("RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton: button not interactable");
            // Sent as a raw command because Tap expects "tapped" and would fail; the host refuses
            // the disabled button with this reply.
            Assert.Equal("nothing to tap at RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton", _host.Command("tap RetrieveAllWorkersOfTownPopupViewModel(Clone)/_costsButton"));
            // The refused tap changes nothing: both worker levels and the diamonds remain.
            Assert.Equal(2, producer.WorkerLevel);
            Assert.Equal(100, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        [Fact]
        public void PowerUpsRefuseWithoutProductionOrAssignedWorkersAndOnlyOneIsUsedAtATime()
        {
            Base.Resolve<HardCurrencyService>().AddHardCurrency(100);
            InventoryService inventory = Base.Resolve<InventoryService>();

            // No producer is built, so the time warp has no production to multiply and an advisor
            // popup opens in place of the warp popup.
            Tap(TimeWarpItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            Tap(Find("AdvisorPopupViewModelNotEnoughProductionForTimeWarp(Clone)/_popupBackgroundButton"));
            Wait(2);
            Tap(RetrainItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            // Equally, retraining needs workers assigned to producers, and none are.
            Tap(Find("AdvisorPopupViewModelNotEnoughWorkersForRetraining(Clone)/_popupBackgroundButton"));
            Wait(2);
            // Neither refusal leaves an item marked as in use.
            Assert.False(inventory.IsItemCurrentlyUsed());

            Tap(EventfulDaysItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            // Opening the eventful days popup marks the item as in use before anything is paid.
            Assert.True(inventory.IsItemCurrentlyUsed());
            Tap(TimeWarpItem + "/_diamondCostsButtonPanel/_diamondCostsButton");
            Wait(1);
            // While that item is in use, the time warp tap opens no advisor popup.
            Assert.DoesNotContain("AdvisorPopupViewModel", Screen());
            Tap("UseEventfulDaysPopup(Clone)/_closeButton");
            Wait(2);

            // Closing without paying releases the item: no bonus, no diamonds spent.
            Assert.False(inventory.IsItemCurrentlyUsed());
            Assert.False(Base.Resolve<EventfulDaysService>().IsBonusActive);
            Assert.Equal(100, Base.Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        [Fact]
        public void AShortAbsenceAddsTheEarningsWithoutAPopupAndALongOneClosedWithoutAnAdGrantsThemOnce()
        {
            TownData town = Town.Resolve<TownData>();
            ProducerData producer = BuildFirstProducer();
            Town.Resolve<ProducerUpgradeService>().MultipleWorkerUpgradesForProducer(producer, 2);
            Wait(2);

            _host.Command("pause");
            // A 5 s pause is short enough that no popup opens on resume.
            Wait(5);
            _host.Command("resume");
            Wait(1);
            Assert.DoesNotContain("OfflineTimePopupViewModel(Clone)", Screen());
            // Right after resuming, the earnings are still pending. 4 s later they have been added
            // on their own and the pending data is empty.
            Assert.False(town.OfflineTimeEarnings.IsEmpty);
            Wait(4);
            Assert.True(town.OfflineTimeEarnings.IsEmpty);

            _host.Command("pause");
            Wait(30);
            _host.Command("resume");
            Wait(2);
            double earned = town.OfflineTimeEarnings.Money;
            double money = town.GetCurrency(SoftCurrency.Money);
            Tap("OfflineTimePopupViewModel(Clone)/_closeButton");
            // The close tap credits the earnings at once, before any wait, and without the ad
            // doubling.
            Assert.Equal(money + earned, town.GetCurrency(SoftCurrency.Money), 6);
            Wait(2);
            Assert.DoesNotContain("OfflineTimePopupViewModel(Clone)", Screen());
        }

        // A start pays the time since the last save that reached the server once, though
        // OnEnable and the start's OnApplicationPause(false) both come.
        [Fact]
        public void AStartPaysTheTimeSinceTheLastSaveOnce()
        {
            ProducerData producer = BuildFirstProducer();
            Town.Resolve<ProducerUpgradeService>().MultipleWorkerUpgradesForProducer(producer, 2);
            // The pause makes the save that the later start loads; the resume lets the game run on
            // for the 30 s below.
            _host.Command("pause");
            _host.Command("resume");
            Wait(30);
            // The closing save does not reach the server: the start loads the paused one.
            _host.Command("network off");
            _host.Command("quit");
            _host.Command("network on");
            // Switching the network back on before the start lets the start load the save from the
            // pause, not the unsent one from the quit.
            _host.Command("start");

            // The range takes the 30 s wait plus slack for frame timing, and stays below the
            // roughly 60 s that paying the same gap twice would add up to.
            Assert.InRange(Town.Resolve<TownData>().OfflineTimeEarnings.Seconds, 30, 45);
            AssertShows("OfflineTimePopupViewModel(Clone)/_collectButton: button interactable");
        }

        [Fact]
        public void AClosedActionEventComesBackAnAdDoublesItsDurationAndItEndsAfterIt()
        {
            BuildFirstProducer();
            // Setting the flag directly makes the ad button play without the alert popup, as after
            // a first confirmed ad.
            Base.Resolve<KingdomDataRepository>().Data.UserData.VideoAdsPermited = true;
            ActionEventsService events = Base.Resolve<ActionEventsService>();
            Wait(32);

            Tap(Find("ActionEventNotification(Clone)/_button"));
            Wait(2);
            // Closing the popup without starting keeps the event pending, so its notification is
            // available again to reopen it.
            Tap("ActionEventPopupView(Clone)/_closeButton");
            Wait(2);
            Assert.True(events.HasEvent);
            Assert.False(events.IsEventActive);
            Tap(Find("ActionEventNotification(Clone)/_button"));
            Wait(2);
            float duration = events.Event.Duration;
            Tap("ActionEventPopupView(Clone)/_adButton/Button");
            Wait(1);
            Assert.True(events.Event.AdBonus);
            // The duration is read before the ad, so the ad's doubling can be compared against it.
            Assert.Equal(2 * duration, events.Event.Duration);
            Tap("ActionEventPopupView(Clone)/_startButton");
            Wait(2);
            Assert.True(events.IsEventActive);

            Wait(duration);
            Assert.True(events.IsEventActive);
            // With duration D doubled to 2D, 2 + D + (D + 2) = 2D + 4 s have passed since the
            // start tap, more than 2D, so the event has ended and its notification is gone.
            Wait(duration + 2);
            Assert.False(events.HasEvent);
            Assert.False(Base.Resolve<NotificationsDataRepository>().ContainsNotificationOfType<ActionEventNotificationData>());
        }

        /// <summary>
        /// Inventory items share one object name; the unindexed path is the first, and the
        /// bracketed numbers pick the later ones, in the order the host lists them: retrain, time
        /// warp, eventful days.
        /// </summary>
        private const string RetrainItem = "Canvas/TownHallInventory/_itemsHook/InventoryItemTownBuildingItem(Clone)";
        private const string TimeWarpItem = "Canvas/TownHallInventory/_itemsHook/InventoryItemTownBuildingItem(Clone)[2]";
        private const string EventfulDaysItem = "Canvas/TownHallInventory/_itemsHook/InventoryItemTownBuildingItem(Clone)[3]";

        /// <summary>The first producer of the town at output level 1, as the player builds it (money from the town).</summary>
        private static ProducerData BuildFirstProducer()
        {
            // Picks, among the producers of the town's location, the one with the lowest
            // ProducerTypeID. First throws if the location has none.
            ProducerData producer = Town.Resolve<ProducerDatasRepository>().Data[Town.Resolve<TownData>().LocationID].Values.OrderBy(p => p.ProducerTypeID).First();
            // The output level-up is paid from the town's money; the assertion stops the test if
            // it is refused.
            Assert.True(Town.Resolve<ProducerUpgradeService>().UpgradeOutputLevelOfProducer(producer));
            return producer;
        }

        /// <summary>The player redeems a coupon code of the server stand-in in the side menu's coupon window, then closes it.</summary>
        private void RedeemCoupon(string code)
        {
            Tap("SideMenu/CouponButton");
            // Typing goes through the host's type command, since Tap cannot fill an input field.
            _host.Command("type CouponWindow(Clone)/InputField " + code);
            Tap("CouponWindow(Clone)/SendButton");
            // Half a second is enough for the redeem reply to appear in the message text.
            Wait(0.5f);
            AssertShows("CouponWindow(Clone)/MessageText: text \"Success, you redeemed your code. You can close the window now.\"");
            Tap("CouponWindow(Clone)/CloseButton");
            Wait(0.5f);
        }

        private static DiContainer Base
        {
            // Resolved on every access, so after a quit and start the properties reach the new
            // scene contexts, not the ones from before.
            get { return SceneContainer("Main"); }
        }

        private static DiContainer Town
        {
            get { return SceneContainer("TownView"); }
        }

        private static DiContainer SceneContainer(string sceneName)
        {
            // Single fails if there is no scene context for the scene, or more than one.
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        /// <summary>The path of the first active object shown on the screen whose path has the given part.</summary>
        private string Find(string part)
        {
            // Screen lines pair an object path with a state, such as: text "100" or: button
            // interactable.
            string line = Screen().Split('\n').FirstOrDefault(l => l.Contains(part));
            Assert.True(line != null, "not on the screen: " + part + "\nscreen:\n" + Screen());
            // Cuts the line just after the part, dropping the state. For a line
            // "Canvas/Notifications/_container/ActionEventNotification(Clone)/_button: button
            // interactable" and the part "ActionEventNotification(Clone)/_button", it returns the
            // path up to "_button".
            return line.Substring(0, line.IndexOf(part, StringComparison.Ordinal) + part.Length);
        }

        private void Tap(string path)
        {
            // Comparing the reply makes any tap that the host refuses or cannot find fail here,
            // with the reply in the failure message.
            Assert.Equal("tapped " + path, _host.Command("tap " + path));
        }

        private void Wait(float seconds)
        {
            // Runs the host's frames for the given game seconds; timers, bonuses and events
            // advance only through these waits.
            _host.Frames(seconds, null);
        }

        private string Screen()
        {
            return _host.Print();
        }

        private void AssertShows(string expected)
        {
            string screen = Screen();
            // The whole screen goes into the failure message to show what was there instead.
            Assert.True(screen.Contains(expected), "not on the screen: " + expected + "\nscreen:\n" + screen);
        }

        public void Dispose()
        {
            // The host is stopped before its data folder is deleted recursively.
            _host.Stop();
            Directory.Delete(_dataPath, true);
        }
    }
}
