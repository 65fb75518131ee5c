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
    /// The meta jobs (daily bonus, rewards, achievements, blueprints, boss towns, tutorial) as the
    /// player reaches them from the start: through the host's scenes, the real installers and taps.
    /// </summary>
    public class MetaJobTests : IDisposable
    {
        private const string Card = "DailyBonusCard(Clone)/_gridLayout/_elementHook/";

        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "meta-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public MetaJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
        }

        [Fact]
        public void DailyBonusCardClaimsOneRewardADayAndTheNextEarlyForDiamonds()
        {
            _host.Start();

            Tap("SideMenu/DailyLoginButton/animatedButton");
            Tap("SideMenu/Screens/content/DailyBonusCardsScreen(Clone)/_hook/CardElement(Clone)");
            Assert.Contains(Card + "RevealedReward(Clone): button interactable", _host.Print());

            Tap(Card + "RevealedReward(Clone)");
            string screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.Contains(Card + "RevealedReward(Clone): button not interactable", screen);

            // The second day is due tomorrow: its tap offers it for diamonds.
            Tap(Card + "RevealedReward(Clone)[2]");
            Assert.Contains("BuyDailyBonusRewardPopup(Clone)/CostsButton/_diamondCostsText: text \"5\"", _host.Print());
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            _host.Command("wait 2");
            Assert.Contains("_hardCurrencyText: text \"0\"", _host.Print());
            Tap(Card + "RevealedReward(Clone)[2]");
            Assert.Contains("_hardCurrencyText: text \"5\"", _host.Print());

            // The third reward is hidden: paying reveals it, then it is claimed.
            Tap(Card + "HiddenReward(Clone)");
            Tap("BuyDailyBonusRewardPopup(Clone)/CostsButton");
            _host.Command("wait 2");
            Tap(Card + "HiddenReward(Clone)");
            screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.Contains(Card + "HiddenReward(Clone): button not interactable", screen);

            _host.Command("quit");
            _host.Command("start");

            DailyBonusCardData card = Main().Resolve<DailyBonusDataRepository>().Data.MonthlyDailyBonusCard;
            Assert.Equal(3, card.RewardsClaimedAmount);
            Assert.False(card.DailyBonusClaimable);
            Assert.Equal(TimeSyncService.Instance.Today.AddDays(1), card.NextRewardOn);
            Assert.Contains("_hardCurrencyText: text \"5\"", _host.Print());
        }

        [Fact]
        public void AchievementsFollowTheKingdomAndAreClaimedForDiamonds()
        {
            _host.Start();
            const string Panel = "SideMenu/Screens/content/AchievementsScreen(Clone)/content/AchievementPanel(Clone)";

            // One town built already completes the first level of "build towns": the badge shows it.
            Assert.True(Badge("SideMenu/AchievementButton/Notification"));
            Tap("SideMenu/AchievementButton/animatedButton");
            string screen = _host.Print();
            Assert.Contains(Panel + "/nameText: text \"achievements.title.buildTowns\"", screen);
            Assert.Contains(Panel + "/claimButton: button interactable", screen);
            Assert.DoesNotContain(Panel + "[2]/claimButton", screen);

            Tap(Panel + "/claimButton");
            _host.Command("wait 1");
            screen = _host.Print();
            Assert.Contains("_hardCurrencyText: text \"5\"", screen);
            Assert.DoesNotContain(Panel + "/claimButton", screen);
            Assert.False(Badge("SideMenu/AchievementButton/Notification"));

            // Money earned in a town counts towards "earn money" (100 for its first level).
            TownData town = Scene("TownView").Resolve<TownData>();
            Main().Resolve<SoftCurrencyService>().AddCurrency(town, SoftCurrency.Money, 150);
            _host.Command("wait 1");
            Assert.True(Badge("SideMenu/AchievementButton/Notification"));
            Assert.Contains(Panel + "[2]/claimButton: button interactable", _host.Print());
            Tap(Panel + "[2]/claimButton");
            Assert.Contains("_hardCurrencyText: text \"10\"", _host.Print());

            _host.Command("quit");
            _host.Command("start");
            Achievements achievements = Main().Resolve<Achievements>();
            Assert.Equal(150, achievements.ProgressOf(Achievements.ACHIEVEMENT_EARNED_MONEY));
            Assert.False(achievements.HasClaimableAchievements);
            Assert.Equal(2, achievements.AmountCompleted);
        }

        private static bool Badge(string path)
        {
            return UnityEngine.EventSystems.UiHost.Find(path).GetComponentInChildren<Animator>(true).GetBool("Visible");
        }

        private void Tap(string path)
        {
            // A button that turns off on its own click answers "nothing to tap": the click still went out.
            Assert.DoesNotContain("no object", _host.Command("tap " + path));
        }

        private static DiContainer Main()
        {
            return Scene("Main");
        }

        private static DiContainer Scene(string sceneName)
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == sceneName).Container;
        }

        public void Dispose()
        {
            _host.Stop();
            Directory.Delete(_dataPath, true);
        }
    }
}
