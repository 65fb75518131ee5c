using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BackendService;
using ElleLin.Backend;
using ServerStandIn;
using Teldator.Config;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Zenject;

namespace Game.Tests
{
    public class SaveGameAdapterTests : IDisposable
    {
        /// <summary>
        /// One key is shared by the save, the update and the load, so all three calls reach the
        /// same stored save.
        /// </summary>
        private const string Key = "UpdateGameTest";

        private readonly StandInServer _server = new StandInServer();
        /// <summary>
        /// The GUID in the folder name gives each test instance its own folder, and Dispose deletes
        /// that folder recursively.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));

        public SaveGameAdapterTests()
        {
            // The reset comes first so that no engine state from an earlier test in the same
            // process survives into this one.
            Engine.Reset();
            Directory.CreateDirectory(_dataPath);
            // This is set before any backend code runs, so anything written under the persistent
            // data path lands in the temp folder.
            Application.persistentDataPath = _dataPath;
            _server.Start();
            // The config's default backendConfig names game-server.example; the map sends it here.
            WebHostMap.Set("game-server.example=127.0.0.1:" + _server.Port);
            // The project context as the host gives it: a prefab with the game's backend installer.
            var projectContext = Engine.MakePrefab(() =>
            {
                var gameObject = new GameObject(ProjectContext.ResourcePath);
                gameObject.AddComponent<ProjectContext>().Installers = new MonoInstaller[] { gameObject.AddComponent<BackendInstaller>() };
                return gameObject;
            });
            // Zenject builds ProjectContext.Instance from the prefab found at the context's
            // resource path, so this registration decides which installers the test's container
            // gets.
            Resources.Register(ProjectContext.ResourcePath, projectContext);
        }

        [Fact]
        public void UpdateGamePatchesTheStoredSaveIntoTheNewData()
        {
            var container = ProjectContext.Instance.Container;
            bool? initialized = null;
            // initialized stays null until one of the two callbacks fires. The wait therefore keys
            // on HasValue, and the assert then tells success (true) from failure (false).
            container.Resolve<InitializationService>().Initialize(new BackendConfig(), () => initialized = true, () => initialized = false);
            RunUntil(() => initialized.HasValue);
            Assert.True(initialized.Value);

            var adapter = container.Resolve<SaveGameAdapter>();
            var old = new LocalData();
            old.Values["Gold"] = "10";
            var current = new LocalData();
            current.Values["Gold"] = "25";
            current.Values["Wood"] = "3";
            string error = null;
            // Every step shares this handler. It records the message and the body, so a failed
            // step also ends its own wait, and the text shows up in Assert.Null.
            Action<RequestHandler.RequestError> onError = e => error = e.message + " " + e.body;

            SaveGameResponse saved = null;
            // Each call waits for its own answer or an error before the next one starts. Traced
            // through: Gold is saved as 10, updated from old to current, then loaded as 25. Wood,
            // absent from the first save, loads as 3.
            adapter.SaveGame(Key, old, r => saved = r, onError);
            RunUntil(() => saved != null || error != null);
            UpdateSaveGameResponse updated = null;
            adapter.UpdateGame(Key, old, current, r => updated = r, onError);
            RunUntil(() => updated != null || error != null);
            GetSaveGameResponse<LocalData> loaded = null;
            adapter.LoadGame<LocalData>(Key, r => loaded = r, onError);
            RunUntil(() => loaded != null || error != null);

            Assert.Null(error);
            Assert.Equal("25", loaded.saveGame.Values["Gold"]);
            Assert.Equal("3", loaded.saveGame.Values["Wood"]);
        }

        /// <summary>
        /// Each loop checks done, then advances the engine by a 0.02-second frame and sleeps 5 ms
        /// so that frame-driven callbacks can run. After 20 seconds without an answer the test
        /// fails.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "no answer from the server stand-in");
                Engine.Frame(0.02f);
                Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            Engine.Reset();
            // Passing null clears the host mapping so it cannot carry into the next test.
            WebHostMap.Set(null);
            _server.Dispose();
            Directory.Delete(_dataPath, true);
        }
    }
}
