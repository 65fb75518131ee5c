// Engine stand-in (UnityEngine.SceneManagement): scenes the host registers, loaded single or additive, sync or async, and unloaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        private static int _nextHandle;

        public readonly int handle;
        public readonly string name;
        public readonly int buildIndex;
        public bool isLoaded;

        public SceneData(string name, int buildIndex)
        {
            handle = ++_nextHandle;
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        internal SceneData Data
        {
            get { return _data; }
        }

        internal int handle
        {
            get { return _data == null ? 0 : _data.handle; }
        }

        public string name
        {
            get { return _data == null ? null : _data.name; }
        }

        public int buildIndex
        {
            get { return _data == null ? -1 : _data.buildIndex; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.isLoaded; }
        }

        public bool IsValid()
        {
            return _data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            // An invalid scene gives an empty array in this stub, where Unity throws an
            // ArgumentException.
            return _data == null ? new GameObject[0] : Engine.RootsOf(_data).ToArray();
        }

        public bool Equals(Scene other)
        {
            return handle == other.handle;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene && Equals((Scene)obj);
        }

        public override int GetHashCode()
        {
            return handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override string ToString()
        {
            return name ?? "(invalid scene)";
        }
    }

    public static class SceneManager
    {
        private sealed class Registered
        {
            public string Name;
            public int BuildIndex;
            public Action Build;
        }

        private sealed class Op
        {
            public bool Unload;
            public Registered Scene;
            public SceneData Target;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public int Frame;
        }

        private static readonly List<Registered> _registered = new List<Registered>();
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<Op> _ops = new List<Op>();
        private static SceneData _active;
        private static SceneData _dontDestroy;
        private static SceneData _building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount
        {
            get { return _loaded.Count; }
        }

        // ---- queries ----

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.isLoaded || scene.Data == _dontDestroy)
            {
                return false;
            }
            _active = scene.Data;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(_loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in _loaded)
            {
                if (s.name == name)
                {
                    return new Scene(s);
                }
            }
            return default(Scene);
        }

        // ---- loading ----

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(Find(sceneName, -1), mode, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Queue(Find(null, sceneBuildIndex), mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            return Queue(Find(sceneName, -1), mode, op) ? op : null;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            return Queue(Find(null, sceneBuildIndex), mode, op) ? op : null;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.Data == null || !scene.Data.isLoaded || scene.Data == _dontDestroy)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            _ops.Add(new Op { Unload = true, Target = scene.Data, Operation = op, Frame = Time.frameCount });
            return op;
        }

        private static Registered Find(string name, int buildIndex)
        {
            foreach (Registered r in _registered)
            {
                if (name != null ? (r.Name == name || r.Name.EndsWith("/" + name)) : r.BuildIndex == buildIndex)
                {
                    return r;
                }
            }
            return null;
        }

        private static bool Queue(Registered scene, LoadSceneMode mode, AsyncOperation op)
        {
            if (scene == null)
            {
                Debug.LogError("Scene couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            _ops.Add(new Op { Scene = scene, Mode = mode, Operation = op, Frame = Time.frameCount });
            return true;
        }

        // ---- engine side ----

        internal static void Register(string name, int buildIndex, Action build)
        {
            _registered.RemoveAll(r => r.Name == name);
            _registered.Add(new Registered { Name = name, BuildIndex = buildIndex, Build = build });
        }

        internal static SceneData TargetSceneForNewObjects()
        {
            if (_building != null)
            {
                return _building;
            }
            if (_active == null)
            {
                _active = new SceneData("", -1) { isLoaded = true };
                _loaded.Add(_active);
            }
            return _active;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (_dontDestroy == null)
            {
                _dontDestroy = new SceneData("DontDestroyOnLoad", -1) { isLoaded = true };
            }
            go._scene = _dontDestroy;
        }

        internal static void ProcessPending()
        {
            while (_ops.Count > 0)
            {
                Op op = _ops[0];
                if (op.Operation != null)
                {
                    if (op.Frame >= Time.frameCount)
                    {
                        return;
                    }
                    if (!op.Unload && !op.Operation.allowSceneActivation)
                    {
                        op.Operation.SetProgress(0.9f);
                        return;
                    }
                }
                _ops.RemoveAt(0);
                if (op.Unload)
                {
                    UnloadNow(op.Target);
                }
                else
                {
                    LoadNow(op.Scene, op.Mode);
                }
                if (op.Operation != null)
                {
                    op.Operation.Complete();
                }
            }
        }

        private static void LoadNow(Registered reg, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in _loaded.ToArray())
                {
                    UnloadNow(s);
                }
            }
            var data = new SceneData(reg.Name, reg.BuildIndex) { isLoaded = true };
            _loaded.Add(data);
            if (mode == LoadSceneMode.Single || _active == null)
            {
                _active = data;
            }
            SceneData previous = _building;
            _building = data;
            Engine.Hold();
            try
            {
                reg.Build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _building = previous;
                Engine.Release();
            }
            Action<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null)
            {
                try
                {
                    h(new Scene(data), mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void UnloadNow(SceneData scene)
        {
            if (!scene.isLoaded)
            {
                return;
            }
            foreach (GameObject root in Engine.RootsOf(scene))
            {
                Engine.DestroyNow(root);
            }
            scene.isLoaded = false;
            _loaded.Remove(scene);
            if (_active == scene)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : null;
            }
            Action<Scene> h = sceneUnloaded;
            if (h != null)
            {
                try
                {
                    h(new Scene(scene));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ResetAll()
        {
            _registered.Clear();
            _loaded.Clear();
            _ops.Clear();
            _active = null;
            _dontDestroy = null;
            _building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
