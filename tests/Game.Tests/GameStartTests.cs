using System;
using System.IO;
using System.Linq;
using ElleLin;
using ElleLin.Backend;
using Host;
using UnityEngine;
using Xunit;
using Zenject;

// The engine stand-in is one static world: tests that use it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The start through the host's scenes and the real installers: config from the server stand-in,
    /// a new account, the first town on screen; quit saves to the server; the next start loads it.
    /// </summary>
    public class GameStartTests : IDisposable
    {
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-start-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public GameStartTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
        }

        [Fact]
        public void NewGameShowsTheFirstTownAndTheNextStartLoadsTheSave()
        {
            _host.Start();

            Assert.Equal("Main, TownView, GrasSettingTownLayout", _host.Scenes());
            string screen = _host.Print();
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"100\"", screen);
            Assert.Contains("Canvas/TownHeader/_workerText: text \"5\"", screen);
            Assert.Contains("Canvas/TownHeader/_levelNumberText: text \"0\"", screen);
            string userId = PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY);
            Assert.False(string.IsNullOrEmpty(userId));

            DiContainer town = SceneContainer("TownView");
            TownData townData = town.Resolve<TownData>();
            Assert.Equal("GrasSettingTown1", townData.LocationID);
            town.Resolve<SoftCurrencyService>().AddCurrency(townData, SoftCurrency.Money, 23);
            town.Resolve<SoftCurrencyService>().AddCurrency(townData, SoftCurrency.Glory, 7);
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"123\"", _host.Print());

            _host.Command("quit");
            _host.Command("start");

            Assert.Equal(userId, PlayerPrefs.GetString(BackendUserService.USER_ID_PLAYERPREF_KEY));
            Assert.Contains("Canvas/TownHeader/_moneyText: text \"123\"", _host.Print());
            Assert.Equal(7, SceneContainer("TownView").Resolve<TownData>().GetCurrency(SoftCurrency.Glory));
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
