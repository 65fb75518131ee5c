// Host (Unity's part): settings, the server stand-in, the scenes, the frame loop and the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Does what Unity does for the game and no more: starts the server stand-in on a free loopback
    /// port and maps the game's .example hosts to it, sets the engine's settings, registers the
    /// ProjectContext prefab, the prefabs and the scenes, opens scene 0 and runs frames. "quit" closes
    /// the app as the player does; "start" opens it again (same server and data folder).
    /// Program.Main and the tests drive it through Start, Command and Stop.
    /// </summary>
    public class GameHost : IDisposable
    {
        public const float FrameTime = 1f / 30f;
        public const string Version = "1.0.0";

        private readonly string _dataFolder;
        private readonly string _assetsFolder;
        private readonly bool _ownServer;
        private int _worldTaps;

        private readonly int _serverPort;
        private bool _open;

        /// <param name="server">The server stand-in to use; none: the host starts its own on a free port (unless serverPort names a running one).</param>
        /// <param name="serverPort">The port of a server stand-in already running on this machine (Host.exe --serve).</param>
        public GameHost(string dataFolder, StandInServer server = null, string assetsFolder = null, int serverPort = 0)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
            _assetsFolder = Path.GetFullPath(assetsFolder ?? DefaultAssetsFolder);
            _serverPort = serverPort;
            _ownServer = server == null && serverPort == 0;
            Server = _ownServer ? NewServer(0, _assetsFolder) : server;
        }

        /// <summary>host/Assets as the build copies it next to Host.exe.</summary>
        public static string DefaultAssetsFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"); }
        }

        /// <summary>The server stand-in with the game's config and texts from the assets.</summary>
        public static StandInServer NewServer(int port, string assetsFolder)
        {
            return new StandInServer(port, Path.Combine(assetsFolder, "Config", "config.json"), Path.Combine(assetsFolder, "Translations"));
        }

        public StandInServer Server { get; private set; }

        /// <summary>Server, settings, assets and scenes; then scene 0 runs until the first town or region or a status view of the boot is shown (at most maxSeconds of game time).</summary>
        public void Start(float maxSeconds = 60f)
        {
            if (Server != null)
            {
                Server.Start();
            }
            WebHostMap.Set("*.example=127.0.0.1:" + (Server != null ? Server.Port : _serverPort));
            Directory.CreateDirectory(_dataFolder);
            Application.persistentDataPath = _dataFolder;
            Application.dataPath = _assetsFolder;
            Application.version = Version;
            Screen.width = 1080;
            Screen.height = 1920;
            Resources.RootPath = Path.Combine(_assetsFolder, "Resources");
            Assembly.Load("Game");
            Open(maxSeconds);
        }

        /// <summary>Closes the app, then opens one scene by name instead of scene 0, as the editor plays the scene that is open (the backend test scene); 2 s of real time follow.</summary>
        public void OpenScene(string sceneName)
        {
            Quit();
            Engine.Reset();
            SceneFiles.RegisterPrefabs(Path.Combine(_assetsFolder, "Prefabs"));
            SceneFiles.RegisterScenes(Path.Combine(_assetsFolder, "Scenes"));
            SceneManager.LoadScene(sceneName);
            Frames(2f, null, true);
        }

        /// <summary>The game's start as the player opens the app: prefabs, scenes, scene 0, then frames until a town or region or a status view of the boot shows.</summary>
        private void Open(float maxSeconds)
        {
            // A new process: no module of the game's SDK is registered yet.
            Alvario.Modules.Core.ModuleManager.UnregisterAllModules();
            _open = true;
            SceneFiles.RegisterPrefabs(Path.Combine(_assetsFolder, "Prefabs"));
            SceneFiles.RegisterScenes(Path.Combine(_assetsFolder, "Scenes"));
            SceneManager.LoadScene(0);
            Frames(maxSeconds, () => IsLoaded("TownView") || IsLoaded("RegionView") || ShowsStatus<StatusView>(), true);
            Frames(1f, null);
        }

        /// <summary>True while the boot shows a status view of the type other than the loading one (upgrade, try again, no connection): a start may end there.</summary>
        public bool ShowsStatus<T>() where T : StatusView
        {
            return IsLoaded("Boot") && UnityEngine.Object.FindObjectsOfType<T>().Any(v => !(v is LoadingConfigView));
        }

        /// <summary>The names of the loaded scenes.</summary>
        public string Scenes()
        {
            var names = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                names.Add(SceneManager.GetSceneAt(i).name);
            }
            return string.Join(", ", names.ToArray());
        }

        /// <summary>Runs one command line; returns what it shows. When the game asks to quit (Application.Quit), the app closes.</summary>
        public string Command(string line)
        {
            string shown = Run(line);
            if (_open && Engine.QuitRequested)
            {
                Quit();
                shown += "\nthe game quit";
            }
            return shown;
        }

        private string Run(string line)
        {
            string[] words = (line ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "print":
                    return Print();
                case "tap":
                    GameObject target = UiHost.Find(argument);
                    if (target == null)
                    {
                        return "no object at " + argument;
                    }
                    if (!UiHost.Shown(target))
                    {
                        return "nothing to tap at " + argument;
                    }
                    if (target.GetComponentInParent<IPointerClickHandler>() == null)
                    {
                        TapWorld(target);
                        return "tapped " + argument;
                    }
                    bool clicked = UiHost.Click(target);
                    Frames(FrameTime, null);
                    return clicked ? "tapped " + argument : "nothing to tap at " + argument;
                case "type":
                    string[] field = argument.Split(new[] { ' ' }, 2);
                    GameObject input = UiHost.Find(field[0]);
                    if (input != null && input.GetComponent<TMPro.TMP_InputField>() != null)
                    {
                        input.GetComponent<TMPro.TMP_InputField>().text = field.Length > 1 ? field[1] : "";
                        Frames(FrameTime, null);
                        return "typed into " + field[0];
                    }
                    if (input == null || input.GetComponent<UnityEngine.UI.InputField>() == null)
                    {
                        return "no input field at " + field[0];
                    }
                    input.GetComponent<UnityEngine.UI.InputField>().text = field.Length > 1 ? field[1] : "";
                    Frames(FrameTime, null);
                    return "typed into " + field[0];
                case "language":
                    SystemLanguage language;
                    if (!Enum.TryParse(argument, true, out language))
                    {
                        return "no language " + argument;
                    }
                    Application.systemLanguage = language;
                    return "device language " + language;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(argument, true, out key))
                    {
                        return "no key " + argument;
                    }
                    Input.PressKey(key);
                    Frames(2 * FrameTime, null);
                    return "pressed " + key;
                case "wait":
                    float seconds;
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "wait takes seconds, e.g. wait 5";
                    }
                    Frames(seconds, null);
                    return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + "s";
                case "pause":
                    Engine.SetPaused(true);
                    return "paused";
                case "resume":
                    Engine.SetPaused(false);
                    Frames(FrameTime, null);
                    return "resumed";
                case "drag":
                case "pinch":
                    float[] d = argument.Split(' ').Select(w => { float v; return float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : float.NaN; }).ToArray();
                    if (words[0] == "drag" ? d.Length != 2 || float.IsNaN(d[0]) || float.IsNaN(d[1]) : d.Length != 1 || float.IsNaN(d[0]))
                    {
                        return "drag DX DY, pinch D (screen pixels; pinch D > 0 spreads the fingers)";
                    }
                    Gesture(words[0] == "drag" ? new Vector2(d[0], d[1]) : new Vector2(d[0], 0f), words[0] == "pinch");
                    return words[0] + " " + argument;
                case "network":
                    if (argument != "off" && argument != "on")
                    {
                        return "network takes off or on";
                    }
                    Application.internetReachability = argument == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    Frames(FrameTime, null);
                    return "network " + argument;
                case "quit":
                    Quit();
                    return "quit";
                case "start":
                    if (argument.Length > 0)
                    {
                        OpenScene(argument);
                        return "started; scenes " + Scenes();
                    }
                    Engine.Reset();
                    Open(60f);
                    return "started; scenes " + Scenes();
                default:
                    return "commands: print, tap PATH, type PATH TEXT, key Escape, wait SECONDS, pause, resume, drag DX DY, pinch D, network off|on, language NAME, quit, start [SCENE]";
            }
        }

        /// <summary>
        /// One finger moved by the offset from the screen's middle, or two fingers from either side of
        /// it moved apart by offset.x each (together when negative), in ten frames; then lifted.
        /// </summary>
        private void Gesture(Vector2 offset, bool twoFingers)
        {
            var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var start = twoFingers ? new[] { middle - new Vector2(200f, 0f), middle + new Vector2(200f, 0f) } : new[] { middle };
            var step = twoFingers ? new[] { -offset / 10f, offset / 10f } : new[] { offset / 10f };
            for (int i = 0; i <= 11; i++)
            {
                var touches = new Touch[start.Length];
                for (int f = 0; f < start.Length; f++)
                {
                    TouchPhase phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                    touches[f] = new Touch { position = start[f] + step[f] * Math.Min(i, 10), deltaPosition = i == 0 || i == 11 ? Vector2.zero : step[f], phase = phase };
                }
                Input.SetTouches(touches);
                Engine.Frame(FrameTime);
            }
            Input.SetTouches();
            Frames(1f, null);
        }

        /// <summary>
        /// A finger on a world object (a building, a town on the map) with no UI handler: touch begins
        /// and ends on it in two frames, the raycast hitting it; each tap at another screen point.
        /// </summary>
        private void TapWorld(GameObject target)
        {
            _worldTaps++;
            var position = new Vector2(100f + _worldTaps % 800, 100f);
            UiHost.PointedObject = target;
            Input.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
            Engine.Frame(FrameTime);
            Input.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
            Engine.Frame(FrameTime);
            Input.SetTouches();
            UiHost.PointedObject = null;
            Frames(FrameTime, null);
        }

        /// <summary>
        /// Closes the app as Unity does: OnApplicationQuit to all, then every object is destroyed
        /// (OnDestroy); frames (and real time) follow so that what the game sends on the way out arrives.
        /// </summary>
        public void Quit()
        {
            _open = false;
            Engine.Quit();
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                if (go.transform.parent == null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
            for (int i = 0; i < 30; i++)
            {
                Engine.Frame(FrameTime);
                Thread.Sleep(10);
            }
        }

        /// <summary>The screen: the active texts, buttons and images by path, and the pages open in a web view.</summary>
        public string Print()
        {
            string screen = UiHost.Describe();
            foreach (UniWebView page in UnityEngine.Object.FindObjectsOfType<UniWebView>())
            {
                if (page.Visible)
                {
                    screen += "web view: " + page.url + (page.PageText == null ? " (loading)" : " (" + page.PageText.Length + " characters)") + "\n";
                }
            }
            return screen;
        }

        /// <summary>Frames of game time, faster than real time; a little real time goes to the web answers between them.</summary>
        public void Frames(float seconds, Func<bool> until)
        {
            Frames(seconds, until, false);
        }

        /// <summary>In real time (the start: the game's web timeouts count game time) or faster.</summary>
        private void Frames(float seconds, Func<bool> until, bool realTime)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            float done = 0f;
            while (done < seconds - 0.00001f)
            {
                if (until != null && until() || Engine.QuitRequested)
                {
                    return;
                }
                Engine.Frame(FrameTime);
                done += FrameTime;
                int ahead = realTime ? (int)(done * 1000f - clock.ElapsedMilliseconds) : 1;
                Thread.Sleep(Math.Max(ahead, 1));
            }
        }

        private static bool IsLoaded(string sceneName)
        {
            return SceneManager.GetSceneByName(sceneName).isLoaded;
        }

        /// <summary>Closes the app if it is open (its last save goes out), clears the engine; stops the server if this host started it.</summary>
        public void Stop()
        {
            if (_open)
            {
                Quit();
            }
            Engine.Reset();
            if (_ownServer)
            {
                Server.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
