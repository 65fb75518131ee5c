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
    /// The economy (jobs J03 to J10): navigation, building towns and producers, production, taps,
    /// trade and town levels, each through the host's scenes and the real installers as the player
    /// uses them: start, tap, wait, read the screen and the game's data.
    /// </summary>
    public class EconomyJobTests : IDisposable
    {
        private const string Build = "Canvas/BuildProducer/Panel/_buildButton";
        private const string Details = "Canvas/ProducerDetails/Panel/";

        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "economy-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public EconomyJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
            _host.Start();
        }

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
            Assert.DoesNotContain(content + "/_diamondCostsText: text \"0\"", Screen());

            Tap(content);
            Wait(1);
            AssertShows("Menu/Screens/ShopScreen(Clone)/Title: text \"Shop\"");
            Assert.Equal(3, Farm().OutputLevel);
        }

        [Fact]
        public void ABuiltProducerEarnsMoneyAndGloryEveryTick()
        {
            BuildFarm();
            Tap(Details + "_upgradeWorkerLevelButton");
            TownData town = Town();

            Wait(22);

            Assert.Equal(80.5, town.GetCurrency(SoftCurrency.Money), 3);
            Assert.Equal(5.25, town.GetCurrency(SoftCurrency.Glory), 3);
            AssertShows("Canvas/TownHeader/_moneyText: text \"80.5\"");
            AssertShows("FarmTutorial/_tickDisplayCanvas/TickOutputViewModel(Clone)/_moneyText: text \"10.5\"");
        }

        [Fact]
        public void TappingAProducerRaisesItsOutputForAWhile()
        {
            BuildFarm();
            AssertShows(Details + "_moneyPerTickText: text \"10.5\"");

            Tap(Details + "_tapButton");
            Tap(Details + "_tapButton");
            Tap(Details + "_tapButton");

            Assert.True(Farm().TapFactor > 0f);
            Assert.True(Farm().TotalMoneyPerTick > 10.5);
            Assert.DoesNotContain(Details + "_moneyPerTickText: text \"10.5\"", Screen());

            Wait(15);

            Assert.Equal(0f, Farm().TapFactor);
            AssertShows(Details + "_moneyPerTickText: text \"10.5\"");
        }

        private void BuildFarm()
        {
            Tap("FarmTutorial");
            Wait(1);
            Tap(Build);
            Wait(1);
            Assert.Equal(1, Farm().OutputLevel);
        }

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
            Assert.True(answer.StartsWith("tapped"), answer);
        }

        private void Wait(float seconds)
        {
            _host.Frames(seconds, null);
        }

        private string Screen()
        {
            return _host.Print();
        }

        private void AssertShows(string line)
        {
            string screen = Screen();
            Assert.True(screen.Contains(line), "missing: " + line + "\n" + screen);
        }

        private static DiContainer SceneContainer(string sceneName)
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
