// Host (Unity's part): builds scenes and prefabs from their description files under Assets/Scenes and Assets/Prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Host
{
    /// <summary>
    /// A scene file (Assets/Scenes/NAME.json) is {"buildIndex": n, "roots": [object, ...]}; a prefab file
    /// (Assets/Prefabs/PATH.json) is one object, loadable as Resources path "Prefabs/PATH" and "PATH". An object is
    /// {"name", "active", "position": [x, y, z] (local), "components": [{"type", "values": {field: value}} or type], "bind": [type, ...], "bindInterfaces": [type, ...], "children": [...]}:
    /// "values" are the inspector values (read as Unity's serializer reads them; {"$ref": "Path"} names an
    /// asset or prefab, {"$ref": "Scene/Root/Child"} an object of the scene being built); "bind" adds a
    /// ZenjectBinding for the object's components of those types ("bindInterfaces": as themselves and their interfaces); a Context with no "_monoInstallers"
    /// value runs the installers on its own object. A serialized field of an engine or UI component type
    /// (Text, Image, Button, AnimatedButton ...: any component the container does not inject) or GameObject that is left empty gets a child named after the field
    /// with that component: blank art, empty text (an empty Animator field is an Animator on the component's own object). A UnityEvent's listeners set in the inspector are
    /// {"m_PersistentCalls": [{"target": {"$ref": ...}, "methodName": "Name"}]}.
    /// </summary>
    public static class SceneFiles
    {
        private const int FillDepth = 3;
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static void RegisterScenes(string scenesFolder)
        {
            foreach (string file in Directory.GetFiles(scenesFolder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                JObject scene = JObject.Parse(File.ReadAllText(file));
                string name = Path.GetFileNameWithoutExtension(file);
                int buildIndex = (int?)scene["buildIndex"] ?? -1;
                JArray roots = (JArray)scene["roots"] ?? new JArray();
                Engine.RegisterScene(name, buildIndex, () => Build(roots, "Scene/"));
            }
        }

        public static void RegisterPrefabs(string prefabsFolder)
        {
            if (!Directory.Exists(prefabsFolder))
            {
                return;
            }
            var made = new List<KeyValuePair<GameObject, List<KeyValuePair<Component, JObject>>>>();
            foreach (string file in Directory.GetFiles(prefabsFolder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = file.Substring(prefabsFolder.Length).Replace('\\', '/').Trim('/');
                string path = "Prefabs/" + rel.Substring(0, rel.Length - ".json".Length);
                JObject spec = JObject.Parse(File.ReadAllText(file));
                if (spec["name"] == null)
                {
                    spec["name"] = Path.GetFileNameWithoutExtension(file);
                }
                var values = new List<KeyValuePair<Component, JObject>>();
                GameObject prefab = Engine.MakePrefab(() => Create(spec, null, path, values));
                Resources.Register(path, prefab);
                // Unity's Resources folders: the code also loads a prefab by its bare path (e.g. "CouponWindow").
                Resources.Register(path.Substring("Prefabs/".Length), prefab);
                if (path == "Prefabs/" + ProjectContext.ResourcePath)
                {
                    Resources.Register(ProjectContext.ResourcePath, prefab);
                }
                made.Add(new KeyValuePair<GameObject, List<KeyValuePair<Component, JObject>>>(prefab, values));
            }
            // Values second, so that prefabs may name each other.
            foreach (var prefab in made)
            {
                Engine.MakePrefab(() =>
                {
                    Finish(prefab.Value);
                    return prefab.Key;
                });
            }
        }

        private static void Build(JArray roots, string refPrefix)
        {
            var values = new List<KeyValuePair<Component, JObject>>();
            foreach (JObject root in roots)
            {
                Create(root, null, refPrefix + (string)root["name"], values);
            }
            Finish(values);
        }

        private static GameObject Create(JObject spec, Transform parent, string refPath, List<KeyValuePair<Component, JObject>> values)
        {
            var go = new GameObject((string)spec["name"] ?? "GameObject");
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            JArray position = (JArray)spec["position"];
            if (position != null)
            {
                go.transform.localPosition = new Vector3((float)position[0], (float)position[1], (float)position[2]);
            }
            Resources.Register(refPath, go);
            foreach (JToken entry in (JArray)spec["components"] ?? new JArray())
            {
                JObject c = entry as JObject ?? new JObject { ["type"] = entry };
                Type type = FindType((string)c["type"]);
                if (type == null)
                {
                    Debug.LogWarning("The script " + (string)c["type"] + " on " + refPath + " is missing from the build");
                    continue;
                }
                Component component = go.GetComponent(type) ?? go.AddComponent(type);
                values.Add(new KeyValuePair<Component, JObject>(component, (JObject)c["values"] ?? new JObject()));
            }
            foreach (JObject child in (JArray)spec["children"] ?? new JArray())
            {
                Create(child, go.transform, refPath + "/" + (string)child["name"], values);
            }
            JArray bind = (JArray)spec["bind"];
            if (bind != null)
            {
                var binding = go.AddComponent<ZenjectBinding>();
                binding.Components = bind.Select(t => FindType((string)t)).Where(t => t != null).Select(t => go.GetComponent(t)).ToArray();
            }
            JArray bindInterfaces = (JArray)spec["bindInterfaces"];
            if (bindInterfaces != null)
            {
                var binding = go.AddComponent<ZenjectBinding>();
                binding.BindType = ZenjectBinding.BindTypes.AllInterfacesAndSelf;
                binding.Components = bindInterfaces.Select(t => FindType((string)t)).Where(t => t != null).Select(t => go.GetComponent(t)).ToArray();
            }
            if (spec["active"] != null && !(bool)spec["active"])
            {
                go.SetActive(false);
            }
            return go;
        }

        private static void Finish(List<KeyValuePair<Component, JObject>> values)
        {
            foreach (var v in values)
            {
                JsonUtility.FromJsonOverwrite(v.Value.ToString(), v.Key);
                var context = v.Key as Context;
                if (context != null && v.Value["_monoInstallers"] == null)
                {
                    context.Installers = context.GetComponents<MonoInstaller>().ToList();
                }
            }
            foreach (var v in values)
            {
                Fill(v.Key, 0);
            }
        }

        /// <summary>Unity's blank stand-ins for the art and text of a component: a child per empty UI field.</summary>
        private static void Fill(Component component, int depth)
        {
            if (depth > FillDepth)
            {
                return;
            }
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.Assembly == typeof(GameObject).Assembly)
                {
                    break;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field hidden from the inspector is set by no scene: Unity leaves it None.
                    if (f.IsInitOnly || (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) || Attribute.IsDefined(f, typeof(NonSerializedAttribute)) || Attribute.IsDefined(f, typeof(HideInInspector)))
                    {
                        continue;
                    }
                    if (!Fillable(f.FieldType) || !ReferenceEquals(f.GetValue(component), null) && !(f.GetValue(component) as UnityEngine.Object == null))
                    {
                        continue;
                    }
                    if (f.FieldType == typeof(Animator))
                    {
                        // The view's own Animator: what it shows and hides is the component's object.
                        f.SetValue(component, component.GetComponent<Animator>() ?? component.gameObject.AddComponent<Animator>());
                        continue;
                    }
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(component.transform, false);
                    if (f.FieldType == typeof(GameObject))
                    {
                        f.SetValue(component, child);
                        continue;
                    }
                    Component made = child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType);
                    f.SetValue(component, made);
                    if (made.GetType().Assembly != typeof(GameObject).Assembly)
                    {
                        Fill(made, depth + 1);
                    }
                }
            }
        }

        private static bool Fillable(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
            {
                return true;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Context).IsAssignableFrom(type) || typeof(MonoInstaller).IsAssignableFrom(type))
            {
                return false;
            }
            return type.Assembly == typeof(GameObject).Assembly || typeof(UIBehaviour).IsAssignableFrom(type) || !Injected(type);
        }

        /// <summary>True for a component the container injects (a view of the game, not a UI part such as AnimatedButton).</summary>
        private static bool Injected(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (MemberInfo m in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Attribute.IsDefined(m, typeof(InjectAttribute)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(name, false);
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                string shortName = name.Substring(name.LastIndexOf('.') + 1);
                found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t => t.Name == shortName && typeof(Component).IsAssignableFrom(t));
            }
            _types[name] = found;
            return found;
        }

        private static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
