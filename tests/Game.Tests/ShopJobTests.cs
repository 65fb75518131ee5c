/*
 * Plays the shop, coupons, side-menu pages, news, the promo popup, the cross-promotion page and
 * the localized texts through a GameHost started on a temp data folder. Tests steer it by tapping
 * printed scene paths and reading the printed screen. onLog collects every Debug message into _log
 * from construction until Dispose, so tests can assert on shop errors and module messages. Tests
 * that need another news file or translations folder stop the first host and start a second one on
 * a server from Server(). Dispose stops those servers and resets the static test switches for
 * language, store answers and installed apps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvario.Modules.Core;
using Alvario.Modules.CrossPromotion2;
using CalraNex;
using ElleLin;
using Host;
using ServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;
using Path = System.IO.Path;

namespace Game.Tests
{
    /// <summary>
    /// The shop, coupons, web pages, news, the promo popup and the texts, each from the start through
    /// the host's scenes and the real installers, as the player taps them.
    /// </summary>
    public class ShopJobTests : IDisposable
    {
        /// <summary>
        /// The paths are GameObject paths as the host prints them. A suffix such as [2] picks a
        /// later sibling with the same name, so DailyBonusShopElement(Clone)[3] is the third card.
        /// </summary>
        private const string Shop = "SideMenu/Screens/ShopScreen(Clone)";
        private const string DailyBonusCards = Shop + "/Tabs/ShopDailyBonusTab(Clone)/Cards";
        private const string DiamondCards = Shop + "/Tabs/ShopDiamandsTab(Clone)/Cards";
        private const string Coupon = "CouponWindow(Clone)";
        private const string News = "News/UINewsItem(Clone)";

        /// <summary>
        /// The default host writes here. Tests that restart on a second server use a "second"
        /// subfolder so the new start carries none of the first run's saved state, and no-news.json
        /// is written here as well.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "shop-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _log = new List<string>();
        private readonly List<StandInServer> _servers = new List<StandInServer>();
        private GameHost _host;

        public ShopJobTests()
        {
            Engine.Reset();
            // English is set before any host starts, so texts and page addresses come out in
            // English. The language test changes it through a host command, and Dispose restores
            // it.
            Application.systemLanguage = SystemLanguage.English;
            // The handler is removed in Dispose; otherwise later tests would keep adding messages
            // to this instance's list.
            Debug.logged += onLog;
        }

        [Fact]
        public void ShopShowsItsTabsAndPackagesAndADeclinedPurchaseCreditsNothing()
        {
            Start();

            // The shop opens on its diamonds tab: each diamond package with its name and price.
            Tap("SideMenu/ShopButton");
            string screen = Screen();
            Assert.Contains(Shop + "/Title: text \"Shop\"", screen);
            Assert.Contains(Shop + "/VIPPanel/_progressBar/_pointsText: text \"0/100\"", screen);
            Assert.Contains(DiamondCards + "/DailyBonusShopElement(Clone)/frontText: text \"shop.diamonds.small\"", screen);
            Assert.Contains(DiamondCards + "/DailyBonusShopElement(Clone)/priceText: text \"€0.99\"", screen);
            Assert.Contains(DiamondCards + "/DailyBonusShopElement(Clone)[2]/frontText: text \"shop.starterpack\"", screen);
            Assert.Contains(DiamondCards + "/DailyBonusShopElement(Clone)[3]/frontText: text \"shop.diamonds.large\"", screen);
            Assert.Contains(DiamondCards + "/DailyBonusShopElement(Clone)[3]/priceText: text \"€0.99\"", screen);

            Tap(DiamondCards + "/DailyBonusShopElement(Clone)/purchaseButton");
            _host.Command("wait 0.5");

            Assert.Contains("Shop Error The purchase of shop.diamonds.small failed: PaymentDeclined", _log);
            KingdomData data = Main().Resolve<KingdomDataRepository>().Data;
            Assert.Equal(0, data.HardCurrencyStock);
            Assert.Equal(0, data.UserData.VIP.Points);
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"0\"", Screen());

            Tap(Shop + "/DailyBonusTabButton");
            screen = Screen();
            Assert.Contains(DailyBonusCards + "/DailyBonusShopElement(Clone)/frontText: text \"shop.dailybonus.card\"", screen);
            Assert.Contains(DailyBonusCards + "/DailyBonusShopElement(Clone)[2]/frontText: text \"shop.dailybonus.bigcard\"", screen);

            // The shop notification offers the starter pack.
            Tap(Shop + "/CloseButton");
            // The toggle opens the shop notification, and the one-second wait lets its content
            // appear before the screen is read.
            Tap("Canvas/ShopNotification/_toggleButton");
            _host.Command("wait 1");
            Assert.Contains("PromoNotificationContent(Clone)/_shopElement/frontText: text \"shop.starterpack\"", Screen());
        }

        [Fact]
        public void APaidAnswerIsPassedOnAsAPaymentAndStillCreditsNothing()
        {
            Start();
            var paid = new List<string>();
            Main().Resolve<Shop>().OnPayment += product => paid.Add(product.definition.id);
            StoreStandIn.AnswerPaidForTests = true;
            try
            {
                Tap("SideMenu/ShopButton");
                Tap(Shop + "/DailyBonusTabButton");
                Tap(DailyBonusCards + "/DailyBonusShopElement(Clone)[2]/purchaseButton");
                _host.Command("wait 0.5");
            }
            finally
            {
                StoreStandIn.AnswerPaidForTests = false;
            }

            // A paid answer fires OnPayment once with the big card's id and is logged, but the
            // hard currency stays 0: passing the payment on credits nothing by itself.
            Assert.Equal(new[] { "shop.dailybonus.bigcard" }, paid);
            Assert.Contains("Shop Payment shop.dailybonus.bigcard", _log);
            Assert.Equal(0, Main().Resolve<KingdomDataRepository>().Data.HardCurrencyStock);
        }

        [Fact]
        public void PurchasesTheStoreCannotServeAreRefusedOrIgnored()
        {
            Start();
            Shop shop = Main().Resolve<Shop>();

            shop.Purchase("shop.unknown");
            shop.Purchase(99);
            shop.Purchase(-1);

            Assert.Contains("Shop Error The store does not sell shop.unknown.", _log);
            // Of the three calls, exactly one gets as far as logging Starting Purchase. The
            // unknown id is refused with an error in the log.
            Assert.Single(_log, l => l.StartsWith("Starting Purchase"));
        }

        [Fact]
        public void ShopOpensOnTheAskedTabAndATabSwitchReplacesTheShownTab()
        {
            Start();

            // The shop is opened through the navigation service rather than a tap, and the short
            // wait lets the view build.
            Main().Resolve<NavigationService>().OpenShopWithDailyBonusCardsTab();
            _host.Command("wait 0.1");
            Assert.Contains(DailyBonusCards + "/DailyBonusShopElement(Clone)/purchaseButton", Screen());
            Assert.Equal(View.ConstructionOption.ShopDailyBonusTab, TabStack().GetActiveViewType());

            Tap(Shop + "/DiamondsTabButton");
            // The switch removes the daily-bonus tab from the printed screen rather than hiding
            // it, and the tab stack's active view type follows the switch.
            Assert.DoesNotContain("ShopDailyBonusTab(Clone)", Screen());
            Assert.Equal(View.ConstructionOption.ShopDiamandsTab, TabStack().GetActiveViewType());

            Tap(Shop + "/CloseButton");
            Assert.DoesNotContain(Shop, Screen());
        }

        [Fact]
        public void AValidCouponGrantsItsDiamondsAndTheNextStartStillHasThem()
        {
            Start();

            // The coupon raises the header from 0 to 50. The quit and start that follow reload the
            // saved state, and the header must still read 50.
            Redeem("KING-DOM0-GOLD");

            Assert.Contains(Coupon + "/MessageText: text \"Success, you redeemed your code. You can close the window now.\"", Screen());
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"50\"", Screen());
            Tap(Coupon + "/CloseButton");
            Assert.DoesNotContain(Coupon, Screen());

            _host.Command("quit");
            _host.Command("start");
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"50\"", Screen());
        }

        [Fact]
        public void CouponServerAnswersShowAsWarningsAndErrorsAndAnErrorOffersTheSupportTicket()
        {
            Start();

            // Redeeming the same code a second time must show the warning and leave the header at
            // 50, so a repeat credits nothing.
            Redeem("KING-DOM0-GOLD");
            Tap(Coupon + "/SendButton");
            _host.Command("wait 0.5");
            Assert.Contains(Coupon + "/MessageText: text \"You have already redeemed this code.\"", Screen());
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"50\"", Screen());

            _host.Command("type " + Coupon + "/InputField NOPE-NOPE-NOPE");
            Tap(Coupon + "/SendButton");
            _host.Command("wait 0.5");
            string screen = Screen();
            // After an invalid code, the send button reads "yes". The next Send, made with another
            // code typed in, must open the support ticket page, and the header stays at 50.
            Assert.Contains(Coupon + "/MessageText: text \"This code is not valid.\\n Would you like to send an error report?\"", screen);
            Assert.Contains(Coupon + "/SendButton/Text: text \"yes\"", screen);

            _host.Command("type " + Coupon + "/InputField MANA-GERS-0300");
            Tap(Coupon + "/SendButton");
            _host.Command("wait 0.5");
            Assert.StartsWith("https://support.game-host.example/index.php?lang=EN&game=128&server=1&user=", Application.LastOpenedUrl);
            Assert.Contains("Canvas/TownHeader/_hardCurrencyText: text \"50\"", Screen());
        }

        [Fact]
        public void ACodeOfTheWrongShapeCannotBeSentAndAPremiumCodeGrantsPremiumDays()
        {
            Start();
            Tap("SideMenu/CouponButton");

            // ROYAL-PASS has two groups of five and four characters, and it leaves Send not
            // interactable, so the host reports nothing to tap. ROYA-LPAS-SWK7, three groups of
            // four, is accepted.
            _host.Command("type " + Coupon + "/InputField ROYAL-PASS");
            Assert.Contains(Coupon + "/SendButton: button not interactable", Screen());
            Assert.StartsWith("nothing to tap", _host.Command("tap " + Coupon + "/SendButton"));

            _host.Command("type " + Coupon + "/InputField ROYA-LPAS-SWK7");
            Tap(Coupon + "/SendButton");
            _host.Command("wait 0.5");
            PremiumTimeService premium = UnityEngine.Object.FindObjectOfType<PremiumTimeService>();
            Assert.True(premium.IsBonusActive);
            // The grant is seven days. The 6.9 lower bound allows for the time that passes between
            // the grant and this read.
            Assert.InRange(premium.BonusDuration.TotalDays, 6.9, 7.0);
        }

        [Fact]
        public void SupportImprintTermsPrivacyAndDeveloperPagesOpenInTheWebView()
        {
            Start();
            // Each side-menu button is paired with the address it must open. Inside the loop, each
            // page has to be closed before the next button is tapped.
            var pages = new Dictionary<string, string>
            {
                { "SupportButton", "https://support.game-host.example/en/" },
                { "ImprintButton", "https://www.game-host.example/en/imprint" },
                { "TermsButton", "https://www.game-host.example/en/terms" },
                { "PrivacyButton", "https://www.game-host.example/en/privacy" },
                { "DeveloperButton", "https://www.developer.example/en/" }
            };
            foreach (var page in pages)
            {
                Tap("SideMenu/" + page.Key);
                _host.Command("wait 0.3");
                // The match ends at the opening parenthesis after the address, so only the address
                // itself is checked.
                Assert.Contains("web view: " + page.Value + " (", Screen());
                Tap("WebView/ToolBar/CloseButton");
                Assert.DoesNotContain("web view:", Screen());
            }
        }

        [Fact]
        public void AnOpenPageKeepsOtherRequestsOutAndTheBackKeyClosesIt()
        {
            Start();

            Tap("SideMenu/TermsButton");
            // The second tap comes while the terms page is open. Only one UniWebView exists
            // afterwards and it still shows terms, so the privacy request was kept out.
            Tap("SideMenu/PrivacyButton");
            _host.Command("wait 0.3");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<UniWebView>());
            Assert.Contains("web view: https://www.game-host.example/en/terms (", Screen());

            // The Escape key closes both the page and its toolbar.
            _host.Command("key Escape");
            Assert.DoesNotContain("web view:", Screen());
            Assert.DoesNotContain("WebView/ToolBar/CloseButton", Screen());
        }

        [Fact]
        public void NewsShowsTheServersItemsAndDontShowAgainHidesThemForTheDay()
        {
            Start();
            Assert.Contains(News + "/header: text \"Welcome to the kingdom\"", Screen());
            // With two taps back from the second item, the view still lands on the first item.
            Tap(News + "/nextButton");
            Assert.Contains(News + "/header: text \"Boss towns\"", Screen());
            Tap(News + "/previousButton");
            Tap(News + "/previousButton");
            Assert.Contains(News + "/header: text \"Welcome to the kingdom\"", Screen());

            // Ticking the toggle before closing keeps the news away on the next start.
            Tap(News + "/dontShowAgainToggle");
            Tap(News + "/closeButton");
            Assert.DoesNotContain("News/", Screen());

            _host.Command("quit");
            _host.Command("start");
            // The wait gives the news time to appear after the restart if it were going to.
            _host.Command("wait 0.5");
            Assert.DoesNotContain("News/", Screen());
        }

        [Fact]
        public void NewsClosedWithoutTheTickComesBackAndNoItemsShowNoPopup()
        {
            Start();
            Tap(News + "/urlButton");
            Assert.Equal("https://news.example/kingdom", Application.LastOpenedUrl);
            // Closing without the tick lets the same first item come back after the restart.
            Tap(News + "/closeButton");
            _host.Command("quit");
            _host.Command("start");
            _host.Command("wait 0.5");
            Assert.Contains(News + "/header: text \"Welcome to the kingdom\"", Screen());
            _host.Stop();

            // An empty JSON array serves as a news list with no items. The first host is stopped
            // before a fresh server and data folder are used, so no state from the first run
            // carries over.
            string noNews = Path.Combine(_dataPath, "no-news.json");
            Directory.CreateDirectory(_dataPath);
            File.WriteAllText(noNews, "[]");
            StandInServer server = Server();
            server.NewsFile = noNews;
            Start(server, Path.Combine(_dataPath, "second"));
            _host.Command("wait 0.5");
            Assert.DoesNotContain("News", Screen());
            // This log line shows the news module received the empty list and decided on its own
            // to show nothing.
            Assert.Contains("Alvario.Modules.NewsModule.News - No news items", _log);
        }

        [Fact]
        public void ThePromoPopupForAnotherGameShowsOnceItsConditionIsMetAndOpensTheStore()
        {
            Start();
            // No popup exists at the start. It appears only after the BuildChruchInFirstTownPopup
            // step is reported solved.
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromoPopup>());

            SolveTutorial("BuildChruchInFirstTownPopup");
            _host.Command("wait 0.5");
            PromoPopup popup = UnityEngine.Object.FindObjectOfType<PromoPopup>();
            Assert.NotNull(popup);

            // PathOf gives the popup's printed path, so the tap reaches its open button whatever
            // its parent is.
            Tap(UnityEngine.EventSystems.UiHost.PathOf(popup.gameObject) + "/openButton");
            _host.Command("wait 1");
            // Opening the store closes the popup. Solving the same step again brings no new popup,
            // so it shows only once.
            Assert.Equal("market://details?id=com.example.harborbuilder", Application.LastOpenedUrl);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromoPopup>());

            SolveTutorial("BuildChruchInFirstTownPopup");
            _host.Command("wait 0.5");
            Assert.Null(UnityEngine.Object.FindObjectOfType<PromoPopup>());
        }

        [Fact]
        public void TheCrossPromotionPageLoadsItsMessagesAreHandledAndAnInstallIsRegisteredOnce()
        {
            Start();
            // Nothing in the game opens the page (Open and SetGameData have no caller): the module is
            // driven here as its owner would drive it.
            var module = new GameObject("CrossPromotion").AddComponent<CrossPromotion2Module>();
            // The module is registered with ModuleManager before SetGameData and Open are called
            // on it.
            ModuleManager.RegisterModule(module);
            int closed = 0;
            module.EventClose += () => closed++;
            module.SetGameData(4711, 128);
            module.Open();
            _host.Command("wait 0.5");

            UniWebView page = UnityEngine.Object.FindObjectOfType<UniWebView>();
            Assert.Contains("web view: https://m.crosspromo.example/promo/index.html?crossPromoData=", Screen());
            Assert.Contains("Harbor Builder", page.PageText);
            // This plays the page's own InstallApp message for target game 201. It opens the store
            // link and records the package in CrosspromoInstalls.
            page.SimulateMessage(page.PageMessages.First(m => m.StartsWith("uniwebview://InstallApp?targetGameId=201")));
            Assert.Equal("market://details?id=com.example.harborbuilder", Application.LastOpenedUrl);
            Assert.Contains("com.example.harborbuilder", PlayerPrefs.GetString("CrosspromoInstalls"));

            // The player installs the other game from the store and comes back: the install is
            // registered with the server once, and the page is told.
            var registered = new List<int>();
            module.EventInstallRegistered += registered.Add;
            WhatsUpPlugin.InstalledForTests.Add("com.example.harborbuilder");
            // Two pause and resume rounds each give the module a chance to find the install.
            // registered holds 201 once, the page is told once, and the package leaves
            // CrosspromoInstalls, so the second round has nothing pending to register.
            for (int i = 0; i < 2; i++)
            {
                _host.Command("pause");
                _host.Command("resume");
                _host.Command("wait 0.5");
            }
            Assert.Equal(new[] { 201 }, registered);
            Assert.Contains("onInstallRegistered('201')", page.EvaluatedScripts);
            Assert.DoesNotContain("com.example.harborbuilder", PlayerPrefs.GetString("CrosspromoInstalls"));

            // The page's Close message fires EventClose once and removes the web view.
            page.SimulateMessage(page.PageMessages.First(m => m.StartsWith("uniwebview://Close")));
            _host.Command("wait 0.1");
            Assert.Equal(1, closed);
            Assert.Null(UnityEngine.Object.FindObjectOfType<UniWebView>());
        }

        [Fact]
        public void TextsFollowTheDeviceLanguage()
        {
            Start();
            Assert.Contains("SideMenu/ShopButton/Label: text \"Shop\"", Screen());
            Assert.Contains("SideMenu/PrivacyButton/Label: text \"Privacy policy\"", Screen());

            _host.Command("quit");
            // The language is changed only while the game is stopped, and the next start picks it
            // up. Dispose sets it back to English.
            Assert.Equal("device language German", _host.Command("language German"));
            _host.Command("start");

            Assert.Contains("SideMenu/ShopButton/Label: text \"Laden\"", Screen());
            Assert.Contains("SideMenu/PrivacyButton/Label: text \"Datenschutz\"", Screen());
            Tap("SideMenu/TermsButton");
            _host.Command("wait 0.3");
            // The terms page follows the language as well, using a de segment instead of en.
            Assert.Contains("web view: https://www.game-host.example/de/terms (", Screen());
        }

        [Fact]
        public void TheServersNewerTextsComeInWhileTheBundledOnesStandWhenTheServerHasNone()
        {
            Start();
            Assert.Contains("SideMenu/CouponButton/Label: text \"Redeem coupon\"", Screen());
            _host.Command("wait 1");
            // At first the bundled text shows. After a second the server's newer text is active in
            // the Localizer, but the label keeps the old text until the next start.
            Assert.Equal("Redeem a coupon code", Localizer.Instance.Localize("menu.coupon"));
            _host.Command("quit");
            _host.Command("start");
            Assert.Contains("SideMenu/CouponButton/Label: text \"Redeem a coupon code\"", Screen());
            _host.Stop();

            StandInServer server = Server();
            // This folder is never created by the test, so the server has no texts to give. The
            // bundled text must stand, and no translationData.txt may be written to the fresh data
            // folder.
            server.TranslationsFolder = Path.Combine(_dataPath, "no-texts");
            Start(server, Path.Combine(_dataPath, "second"));
            _host.Command("wait 1");
            Assert.Contains("SideMenu/CouponButton/Label: text \"Redeem coupon\"", Screen());
            Assert.Equal("Redeem coupon", Localizer.Instance.Localize("menu.coupon"));
            Assert.False(File.Exists(Path.Combine(_dataPath, "second", "translationData.txt")));
        }

        private void Start()
        {
            // Without a server argument, the host uses its own default server.
            _host = new GameHost(_dataPath);
            _host.Start();
        }

        private void Start(StandInServer server, string dataPath)
        {
            _host = new GameHost(dataPath, server);
            _host.Start();
        }

        private StandInServer Server()
        {
            StandInServer server = GameHost.NewServer(0, GameHost.DefaultAssetsFolder);
            // The server is kept in _servers so Dispose stops it even if the test fails midway.
            _servers.Add(server);
            return server;
        }

        private void Tap(string path)
        {
            // Requiring the exact "tapped" answer makes a missing or non-interactable element fail
            // at the tap itself.
            Assert.Equal("tapped " + path, _host.Command("tap " + path));
        }

        private string Screen()
        {
            return _host.Print();
        }

        private void Redeem(string code)
        {
            // This opens the coupon window, types the code, sends it and waits half a second for
            // the server's answer.
            Tap("SideMenu/CouponButton");
            _host.Command("type " + Coupon + "/InputField " + code);
            Tap(Coupon + "/SendButton");
            _host.Command("wait 0.5");
        }

        private void SolveTutorial(string templateId)
        {
            // The message is broadcast as the tutorial would send it: the step's template id,
            // marked as solved.
            Main().Resolve<MessagingService>().Broadcast(TutorialEvents.TutorialStepFinished.ToString(), new TutorialData { TemplateID = templateId, Solved = true });
        }

        private static ViewStack TabStack()
        {
            // Single throws unless exactly one ViewStack named Tabs exists, which in practice
            // means the shop must be open.
            return UnityEngine.Object.FindObjectsOfType<ViewStack>().Single(s => s.gameObject.name == "Tabs");
        }

        private static DiContainer Main()
        {
            return UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "Main").Container;
        }

        /// <summary>
        /// Messages of every log type are kept, and the type is dropped.
        /// </summary>
        private void onLog(LogType type, string message)
        {
            _log.Add(message);
        }

        public void Dispose()
        {
            Debug.logged -= onLog;
            if (_host != null)
            {
                _host.Stop();
            }
            foreach (StandInServer server in _servers)
            {
                server.Stop();
            }
            Application.systemLanguage = SystemLanguage.English;
            StoreStandIn.AnswerPaidForTests = false;
            WhatsUpPlugin.InstalledForTests.Clear();
            // The existence check is needed because Directory.Delete throws when the folder was
            // never created.
            if (Directory.Exists(_dataPath))
            {
                Directory.Delete(_dataPath, true);
            }
        }
    }
}
