// Engine stand-in (UnityEngine): Application, Screen, SystemInfo and Time, with the host's settings as static setters.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;
        private static string _dataPath;
        private static string _createdPath;

        /// <summary>Where the game keeps its files (settable; default: PERSISTENT_DATA_PATH or a folder under the temp directory).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
                }
                if (_createdPath != _persistentDataPath)
                {
                    Directory.CreateDirectory(_persistentDataPath);
                    _createdPath = _persistentDataPath;
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        public static string dataPath
        {
            get { return _dataPath ?? (_dataPath = Environment.CurrentDirectory); }
            set { _dataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "cache"); }
        }

        public static string version { get; set; } = "1.0.0";

        public static string identifier { get; set; } = "com.example.game";

        public static string productName { get; set; } = "Game";

        public static string companyName { get; set; } = "Company";

        public static string unityVersion
        {
            get { return "2019.4.0f1"; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isFocused { get; internal set; } = true;

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The last URL given to OpenURL (for tests).</summary>
        public static string LastOpenedUrl { get; set; }

        public static event Action quitting;

        public static event Action<string, string, LogType> logMessageReceived
        {
            add { Debug.MessageReceived += value; }
            remove { Debug.MessageReceived -= value; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            LastOpenedUrl = url;
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void Quit(int exitCode)
        {
            Quit();
        }

        internal static void RaiseQuitting()
        {
            Action q = quitting;
            if (q != null)
            {
                q();
            }
        }

        internal static void ResetState()
        {
            LastOpenedUrl = null;
            isFocused = true;
            quitting = null;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static float dpi { get; set; } = 420f;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        private static string _idPath;
        private static string _id;

        /// <summary>A GUID kept in a file in Application.persistentDataPath: stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (_id != null && _idPath == file)
                {
                    return _id;
                }
                string id = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, id);
                }
                _idPath = file;
                _id = id;
                return id;
            }
        }

        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;

        public static string deviceModel { get; set; } = "Stand-in Phone";

        public static string deviceName { get; set; } = "stand-in";

        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";

        public static OperatingSystemFamily operatingSystemFamily
        {
            get { return OperatingSystemFamily.Linux; }
        }

        public static int systemMemorySize { get; set; } = 4096;

        public static int graphicsMemorySize { get; set; } = 1024;

        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static string processorType { get; set; } = "ARM64";

        public static bool supportsVibration
        {
            get { return true; }
        }
    }

    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Seconds of frames run so far (the engine's own clock, not the wall clock).</summary>
        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float fixedTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedUnscaledDeltaTime
        {
            get { return fixedDeltaTime; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * _timeScale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += deltaTime;
            fixedTime = time;
        }

        internal static void ResetAll()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            fixedTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
