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

        public static string version { get; set; } = "1.0.0";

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

        /// <summary>The last URL given to OpenURL (for tests).</summary>
        public static string LastOpenedUrl { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            LastOpenedUrl = url;
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void ResetState()
        {
            LastOpenedUrl = null;
            // The game sets the orientation (auto-rotation); a new start has the device's again.
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static float dpi { get; set; } = 420f;

        private static ScreenOrientation _orientation = ScreenOrientation.Portrait;

        /// <summary>Once AutoRotation is set, it reads as the way the screen is turned (wider than high: landscape), as a device reports it.</summary>
        public static ScreenOrientation orientation
        {
            get { return _orientation != ScreenOrientation.AutoRotation ? _orientation : width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
            set { _orientation = value; }
        }

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;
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

        public static string operatingSystem { get; set; } = "Android OS 10 / API-29";
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Seconds of frames run so far, paused ones too (the engine's own clock, not the wall clock).</summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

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
        }

        /// <summary>A frame's time while the app is in the background: only the real-time clock runs on.</summary>
        internal static void PassInBackground(float dt)
        {
            realtimeSinceStartup += dt;
        }

        internal static void ResetAll()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
