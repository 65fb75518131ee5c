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
    public class AppJobTests : IDisposable
    {
        private readonly string _dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "app-job-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameHost _host;

        public AppJobTests()
        {
            Engine.Reset();
            _host = new GameHost(_dataPath);
        }

        [Fact]
        public void Debug1()
        {
            _host.Start();
            _host.Command("key Escape");
            var popup = UnityEngine.Object.FindObjectOfType<ExitGamePopupViewModel>();
            var f = typeof(PopupViewModel).GetField("_popupBase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Console.WriteLine("popupBase " + ((GameObject)f.GetValue(popup)).name + " same " + (f.GetValue(popup) == popup.gameObject));
            popup.OnClose += () => Console.WriteLine("ONCLOSE");
            var target = UnityEngine.EventSystems.UiHost.Find("ExitGamePopupViewModel(Clone)/_cancelButton");
            Console.WriteLine("target " + target.name + " parent " + target.transform.parent.name + " same " + (target.transform.parent == popup.transform) + " ab " + target.GetComponent<AnimatedButton>());
            Console.WriteLine(_host.Command("tap ExitGamePopupViewModel(Clone)/_cancelButton"));
            _host.Command("wait 2");
            Console.WriteLine(_host.Print());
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
