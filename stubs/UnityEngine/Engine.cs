// Engine stand-in (UnityEngine): the host API (Engine.Frame, SetPaused, Quit, Reset, RegisterScene) and the object registry and message driver behind it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in engine: it drives frames, pause, quit and scenes.</summary>
    public static class Engine
    {
        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static bool _behavioursUnsorted;
        private static int _creationCounter;
        private static int _holdDepth;
        private static List<Component> _pending = new List<Component>();
        private static int _assetDepth;
        private static bool _inFrame;
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, MessageSet> _messages = new Dictionary<Type, MessageSet>();
        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();
        private static float _fixedAccumulator;

        /// <summary>True once the game has asked to quit (Application.Quit) or the host has called Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>True while the application is paused through SetPaused(true).</summary>
        public static bool IsPaused { get; private set; }

        /// <summary>True while Frame runs.</summary>
        public static bool InFrame
        {
            get { return _inFrame; }
        }

        // ---------------------------------------------------------------- host API

        /// <summary>One frame (while paused only realtimeSinceStartup advances): advance Time, pending scene loads, Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, destroy queue.</summary>
        public static void Frame(float deltaTime)
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("Engine.Frame called from inside a frame.");
            }
            if (IsPaused)
            {
                // In the background only the clock runs: no Update, coroutine, tick or scene load.
                Time.PassInBackground(deltaTime < 0f ? 0f : deltaTime);
                return;
            }
            _inFrame = true;
            try
            {
                Time.Advance(deltaTime < 0f ? 0f : deltaTime);
                Input.BeginFrame();
                SceneManager.ProcessPending();
                RunStarts();
                _fixedAccumulator += Time.deltaTime;
                int steps = 0;
                // At most five fixed steps run per frame, and the leftover time is dropped once
                // that cap is reached; Unity bounds the catch-up by Time.maximumDeltaTime rather
                // than by a count of steps.
                while (_fixedAccumulator >= Time.fixedDeltaTime && steps < 5 && Time.fixedDeltaTime > 0f)
                {
                    _fixedAccumulator -= Time.fixedDeltaTime;
                    steps++;
                    Broadcast(m => m.FixedUpdate, null, true);
                    Coroutines.RunFixed();
                }
                if (steps == 5)
                {
                    _fixedAccumulator = 0f;
                }
                Broadcast(m => m.Update, null, true);
                Coroutines.RunFrame();
                Invokes.Run();
                Broadcast(m => m.LateUpdate, null, true);
                Coroutines.RunEndOfFrame();
                ProcessDestroyQueue();
                Compact();
                Input.EndFrame();
            }
            finally
            {
                _inFrame = false;
            }
        }

        /// <summary>Runs frames of the given step until the given game time has passed.</summary>
        public static void Run(float seconds, float step)
        {
            if (step <= 0f)
            {
                step = 0.02f;
            }
            float done = 0f;
            while (done < seconds - 0.00001f)
            {
                float dt = Math.Min(step, seconds - done);
                Frame(dt);
                done += dt;
            }
        }

        /// <summary>Pause (true) or resume (false): OnApplicationFocus and OnApplicationPause to every active behaviour.</summary>
        public static void SetPaused(bool paused)
        {
            IsPaused = paused;
            if (paused)
            {
                Broadcast(m => m.OnApplicationFocus, new object[] { false }, false);
                Broadcast(m => m.OnApplicationPause, new object[] { true }, false);
                PlayerPrefs.Save();
            }
            else
            {
                Broadcast(m => m.OnApplicationPause, new object[] { false }, false);
                Broadcast(m => m.OnApplicationFocus, new object[] { true }, false);
            }
        }

        /// <summary>OnApplicationQuit to every active behaviour; sets QuitRequested and ends a pause (the frames that follow run); saves PlayerPrefs.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            IsPaused = false;
            Broadcast(m => m.OnApplicationQuit, null, false);
            PlayerPrefs.Save();
        }

        /// <summary>Destroys everything, unloads and forgets scenes, clears time, input, resources and static state so that a test starts clean. Settings (paths, version, screen size) stay.</summary>
        public static void Reset()
        {
            _holdDepth = 0;
            _pending.Clear();
            // An OnDestroy may create objects (a save request's runner): those go too, else they outlive the reset unseen.
            for (bool destroyed = true; destroyed; )
            {
                destroyed = false;
                foreach (GameObject go in _gameObjects.ToArray())
                {
                    if (!go._destroyed && (object)go._transform._parent == null)
                    {
                        DestroyGameObject(go);
                        destroyed = true;
                    }
                }
            }
            _gameObjects.Clear();
            _behaviours.Clear();
            _destroyQueue.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.ResetAll();
            Time.ResetAll();
            Input.ResetAll();
            Resources.ClearCache();
            PlayerPrefs.ResetCache();
            Application.ResetState();
            QuitRequested = false;
            IsPaused = false;
            _fixedAccumulator = 0f;
            _assetDepth = 0;
        }

        /// <summary>A scene the code can load by name or build index; build creates its root GameObjects.</summary>
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            SceneManager.Register(name, buildIndex, build);
        }

        /// <summary>Builds a prefab asset: GameObjects made inside build belong to no scene and get no messages; Instantiate makes live copies.</summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            _assetDepth++;
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                _assetDepth--;
            }
            if ((object)root != null)
            {
                root._isAsset = true;
                root._scene = null;
            }
            return root;
        }

        /// <summary>True for a GameObject of a prefab asset (made by MakePrefab), which lives in no scene.</summary>
        public static bool IsPrefab(GameObject go)
        {
            return (object)go != null && go.RootObject._isAsset;
        }

        // ---------------------------------------------------------------- registry

        internal static bool BuildingAsset
        {
            get { return _assetDepth > 0; }
        }

        internal static int NextCreationIndex()
        {
            return ++_creationCounter;
        }

        internal static void RegisterGameObject(GameObject go)
        {
            if (_assetDepth > 0)
            {
                go._isAsset = true;
            }
            else
            {
                go._scene = SceneManager.TargetSceneForNewObjects();
            }
            _gameObjects.Add(go);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            SceneData s = go._scene;
            foreach (GameObject g in _gameObjects)
            {
                if ((object)g == go)
                {
                    return i;
                }
                if (!g._destroyed && (object)g._transform._parent == null && g._scene == s)
                {
                    i++;
                }
            }
            return i;
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject g in _gameObjects.ToArray())
            {
                if (g._destroyed)
                {
                    continue;
                }
                GameObject root = g.RootObject;
                if (root._isAsset || root._scene == null || !root._scene.isLoaded)
                {
                    continue;
                }
                yield return g;
            }
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in _gameObjects)
            {
                if (!g._destroyed && (object)g._transform._parent == null && g._scene == scene && !g._isAsset)
                {
                    list.Add(g);
                }
            }
            return list;
        }

        internal static List<GameObject> Hierarchy(GameObject go)
        {
            var list = new List<GameObject>();
            AddHierarchy(go, list);
            return list;
        }

        private static void AddHierarchy(GameObject go, List<GameObject> list)
        {
            if (go._destroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform c in go._transform._children.ToArray())
            {
                AddHierarchy(c._gameObject, list);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
            bool wantComponents = type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            foreach (GameObject g in LiveGameObjects())
            {
                if (!includeInactive && !g.activeInHierarchy)
                {
                    continue;
                }
                if (wantGameObjects)
                {
                    yield return g;
                }
                if (wantComponents)
                {
                    foreach (Component c in g._components.ToArray())
                    {
                        if (!c._destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (Object o in Resources.LoadedAssets())
                {
                    if (!o._destroyed && type.IsInstanceOfType(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        internal static GameObject FindGameObject(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in LiveGameObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = g._transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t._parent;
                    if ((object)t == null || t.name != parts[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && rooted && (object)t._parent != null)
                {
                    ok = false;
                }
                if (ok)
                {
                    return g;
                }
            }
            return null;
        }

        // ---------------------------------------------------------------- life cycle

        internal static void Hold()
        {
            _holdDepth++;
        }

        internal static void Release()
        {
            if (_holdDepth > 0)
            {
                _holdDepth--;
            }
            if (_holdDepth > 0 || _pending.Count == 0)
            {
                return;
            }
            List<Component> batch = _pending;
            _pending = new List<Component>();
            var ordered = new List<KeyValuePair<int, Component>>();
            for (int i = 0; i < batch.Count; i++)
            {
                ordered.Add(new KeyValuePair<int, Component>(i, batch[i]));
            }
            ordered.Sort((a, b) =>
            {
                int c = ExecutionOrder(a.Value.GetType()).CompareTo(ExecutionOrder(b.Value.GetType()));
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            foreach (KeyValuePair<int, Component> p in ordered)
            {
                AwakeAndEnable(p.Value);
            }
        }

        internal static int ExecutionOrder(Type t)
        {
            int order;
            if (!_orders.TryGetValue(t, out order))
            {
                var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                order = a == null ? 0 : a.order;
                _orders[t] = order;
            }
            return order;
        }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                _behaviours.Add(mb);
                _behavioursUnsorted = true;
            }
            if (c._gameObject.activeInHierarchy)
            {
                RequestAwake(c);
            }
        }

        private static void RequestAwake(Component c)
        {
            if (_holdDepth > 0)
            {
                if (!_pending.Contains(c))
                {
                    _pending.Add(c);
                }
                return;
            }
            AwakeAndEnable(c);
        }

        private static void AwakeAndEnable(Component c)
        {
            if (c._destroyed || !c._gameObject.activeInHierarchy)
            {
                return;
            }
            bool awoke = !c._awoken;
            if (awoke)
            {
                c._awoken = true;
                Call(c, Messages(c.GetType()).Awake, null);
            }
            var b = c as Behaviour;
            if ((object)b != null && b._enabled && !b._enableCalled && !b._destroyed && b._gameObject.activeInHierarchy)
            {
                b._enableCalled = true;
                Call(b, Messages(b.GetType()).OnEnable, null);
            }
            // As in Unity, a behaviour that starts hears OnApplicationPause(false) after its Awake and OnEnable.
            if (awoke && c is MonoBehaviour && !IsPaused && !c._destroyed && c._gameObject.activeInHierarchy)
            {
                Call(c, Messages(c.GetType()).OnApplicationPause, new object[] { false });
            }
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g._components.ToArray())
                {
                    var b = c as Behaviour;
                    if (!c._awoken || ((object)b != null && b._enabled && !b._enableCalled))
                    {
                        RequestAwake(c);
                    }
                }
            }
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                foreach (Component c in g._components.ToArray())
                {
                    var b = c as Behaviour;
                    if ((object)b != null && b._enableCalled)
                    {
                        b._enableCalled = false;
                        Call(b, Messages(b.GetType()).OnDisable, null);
                    }
                    var mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            if (b._destroyed || (object)b._gameObject == null || !b._gameObject.activeInHierarchy)
            {
                return;
            }
            if (b._enabled)
            {
                if (!b._awoken)
                {
                    RequestAwake(b);
                }
                else if (!b._enableCalled)
                {
                    b._enableCalled = true;
                    Call(b, Messages(b.GetType()).OnEnable, null);
                }
            }
            else if (b._enableCalled)
            {
                b._enableCalled = false;
                Call(b, Messages(b.GetType()).OnDisable, null);
            }
        }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            MessageSet m = Messages(so.GetType());
            Call(so, m.Awake, null);
            Call(so, m.OnEnable, null);
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        private static void ProcessDestroyQueue()
        {
            if (_destroyQueue.Count == 0)
            {
                return;
            }
            var due = new List<Object>();
            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                if (_destroyQueue[i].Value <= Time.time)
                {
                    due.Add(_destroyQueue[i].Key);
                    _destroyQueue.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                if (!o._destroyed)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            var t = obj as Transform;
            if ((object)t != null)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            var c = obj as Component;
            if ((object)c != null)
            {
                DestroyComponent(c);
                return;
            }
            var so = obj as ScriptableObject;
            if ((object)so != null)
            {
                MessageSet m = Messages(so.GetType());
                Call(so, m.OnDisable, null);
                Call(so, m.OnDestroy, null);
            }
            obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if ((object)b != null && b._enableCalled)
            {
                b._enableCalled = false;
                Call(b, Messages(b.GetType()).OnDisable, null);
            }
            if (c._awoken)
            {
                Call(c, Messages(c.GetType()).OnDestroy, null);
            }
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c._destroyed = true;
            if ((object)c._gameObject != null)
            {
                c._gameObject._components.Remove(c);
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Hierarchy(go);
            foreach (GameObject g in all)
            {
                foreach (Component c in g._components.ToArray())
                {
                    var b = c as Behaviour;
                    if ((object)b != null && b._enableCalled)
                    {
                        b._enableCalled = false;
                        Call(b, Messages(b.GetType()).OnDisable, null);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g._components.ToArray())
                {
                    if (c._awoken && !c._destroyed)
                    {
                        Call(c, Messages(c.GetType()).OnDestroy, null);
                    }
                    var mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                }
            }
            Transform parent = go._transform._parent;
            if ((object)parent != null)
            {
                parent._children.Remove(go._transform);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                }
                g._destroyed = true;
            }
        }

        private static void Compact()
        {
            _gameObjects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        // ---------------------------------------------------------------- messages

        internal sealed class MessageSet
        {
            public MethodInfo Awake;
            public MethodInfo OnEnable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo LateUpdate;
            public MethodInfo FixedUpdate;
            public MethodInfo OnDisable;
            public MethodInfo OnDestroy;
            public MethodInfo OnApplicationPause;
            public MethodInfo OnApplicationFocus;
            public MethodInfo OnApplicationQuit;
        }

        internal static MessageSet Messages(Type t)
        {
            MessageSet m;
            if (_messages.TryGetValue(t, out m))
            {
                return m;
            }
            m = new MessageSet
            {
                Awake = FindMessage(t, "Awake", Type.EmptyTypes),
                OnEnable = FindMessage(t, "OnEnable", Type.EmptyTypes),
                Start = FindMessage(t, "Start", Type.EmptyTypes),
                Update = FindMessage(t, "Update", Type.EmptyTypes),
                LateUpdate = FindMessage(t, "LateUpdate", Type.EmptyTypes),
                FixedUpdate = FindMessage(t, "FixedUpdate", Type.EmptyTypes),
                OnDisable = FindMessage(t, "OnDisable", Type.EmptyTypes),
                OnDestroy = FindMessage(t, "OnDestroy", Type.EmptyTypes),
                OnApplicationPause = FindMessage(t, "OnApplicationPause", new[] { typeof(bool) }),
                OnApplicationFocus = FindMessage(t, "OnApplicationFocus", new[] { typeof(bool) }),
                OnApplicationQuit = FindMessage(t, "OnApplicationQuit", Type.EmptyTypes),
            };
            _messages[t] = m;
            return m;
        }

        private static MethodInfo FindMessage(Type t, string name, Type[] args)
        {
            for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
            {
                if (x == typeof(MonoBehaviour) || x == typeof(Behaviour) || x == typeof(Component) || x == typeof(ScriptableObject))
                {
                    break;
                }
                MethodInfo mi = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (mi != null && !mi.IsAbstract && !mi.ContainsGenericParameters)
                {
                    return mi;
                }
            }
            return null;
        }

        internal static object Call(Object target, MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        private static MethodInfo FindNamed(Type t, string name, object value)
        {
            for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
            {
                foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        internal static object InvokeByName(MonoBehaviour mb, string methodName, object value)
        {
            // A method with one reference-type parameter also matches here and gets the given
            // value, which is null when called from Invokes.Run; Unity's Invoke calls only methods
            // that take no parameters.
            MethodInfo mi = FindNamed(mb.GetType(), methodName, value);
            if (mi == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
                return null;
            }
            return Call(mb, mi, mi.GetParameters().Length == 0 ? null : new[] { value });
        }

        /// <summary>An animation event: the method called on each behaviour of the object that has it; with none, Unity's error.</summary>
        internal static void SendAnimationEvent(GameObject go, string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo mi = FindNamed(mb.GetType(), methodName, null);
                if (mi != null)
                {
                    received = true;
                    // The one parameter always gets null in this stub, while Unity passes the
                    // event's float, int, string or object value or the AnimationEvent itself;
                    // value-type parameters are not matched here at all.
                    Call(mb, mi, mi.GetParameters().Length == 0 ? null : new object[] { null });
                }
            }
            if (!received)
            {
                Debug.LogError("AnimationEvent '" + methodName + "' on animation has no receiver!");
            }
        }

        private static MonoBehaviour[] SortedBehaviours()
        {
            if (_behavioursUnsorted)
            {
                _behaviours.Sort((a, b) =>
                {
                    int c = ExecutionOrder(a.GetType()).CompareTo(ExecutionOrder(b.GetType()));
                    // Unity leaves the order among behaviours with the same execution order
                    // undefined; here ties go by instance ID, so Update and the other broadcasts
                    // reach them in a fixed order.
                    return c != 0 ? c : a.GetInstanceID().CompareTo(b.GetInstanceID());
                });
                _behavioursUnsorted = false;
            }
            return _behaviours.ToArray();
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b._destroyed && b._awoken && b._enabled && b._gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in SortedBehaviours())
                {
                    if (b._started || !Runs(b))
                    {
                        continue;
                    }
                    b._started = true;
                    any = true;
                    object result = Call(b, Messages(b.GetType()).Start, null);
                    var routine = result as System.Collections.IEnumerator;
                    if (routine != null && !b._destroyed && b._gameObject.activeInHierarchy)
                    {
                        Coroutines.Start(b, routine, null);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        private static void Broadcast(Func<MessageSet, MethodInfo> pick, object[] args, bool needsStarted)
        {
            foreach (MonoBehaviour b in SortedBehaviours())
            {
                MethodInfo mi = pick(Messages(b.GetType()));
                if (mi == null)
                {
                    continue;
                }
                if (needsStarted ? (!b._started || !Runs(b)) : (b._destroyed || !b._awoken || !b._gameObject.activeInHierarchy))
                {
                    continue;
                }
                Call(b, mi, args);
            }
        }
    }
}
