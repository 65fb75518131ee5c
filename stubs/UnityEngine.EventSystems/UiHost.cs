// UI stand-in (UnityEngine.EventSystems): UiHost, the host's hands and eyes on the UI: tap, find, describe.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Paths are object names from a root down, joined by '/'. Among siblings of the same name the
    /// first is named plainly and the n-th (from 2) as "Name[n]"; the roots of all loaded scenes,
    /// then the objects kept across loads, count as one list of siblings.
    /// </summary>
    public static class UiHost
    {
        /// <summary>
        /// What EventSystem.IsPointerOverGameObject answers.
        /// </summary>
        public static bool PointerOverUI { get; set; }

        /// <summary>
        /// The world object under the pointer, which EventSystem.RaycastAll hits (a tap on a building).
        /// </summary>
        public static GameObject PointedObject { get; set; }

        /// <summary>
        /// A tap on the object: pointer down, up and click, each to the first object from it
        /// upwards that handles it, as the event system sends them. True when a click handler was
        /// reached and the controls on its object are interactable.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !Shown(go))
            {
                return false;
            }
            var eventData = new PointerEventData(EventSystem.current);
            execute<IPointerDownHandler>(go, h => h.OnPointerDown(eventData));
            execute<IPointerUpHandler>(go, h => h.OnPointerUp(eventData));
            // Interactable as the click arrives: what the click does may block the control after.
            bool interactable = true;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)))
                {
                    interactable = t.GetComponents<Selectable>().All(selectable => selectable.IsInteractable());
                    break;
                }
            }
            GameObject target = execute<IPointerClickHandler>(go, h => h.OnPointerClick(eventData));
            return target != null && interactable;
        }

        /// <summary>
        /// The object at the path, active or not; null when there is none.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            List<GameObject> level = roots();
            GameObject found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                found = pick(level, part);
                if (found == null)
                {
                    return null;
                }
                level = children(found);
            }
            return found;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<GameObject> siblings = t.parent == null ? roots() : children(t.parent.gameObject);
                parts.Insert(0, nameAmong(siblings, t.gameObject));
            }
            return string.Join("/", parts.ToArray());
        }

        /// <summary>
        /// The screen: one line per active object that shows something, with its path.
        /// </summary>
        public static string Describe()
        {
            var text = new StringBuilder();
            foreach (GameObject root in roots())
            {
                describe(root, PathOf(root), text);
            }
            return text.ToString();
        }

        public static string Describe(GameObject root)
        {
            var text = new StringBuilder();
            if (root != null)
            {
                describe(root, PathOf(root), text);
            }
            return text.ToString();
        }

        /// <summary>
        /// Active, and under no disabled Canvas and no Animator that hid its object: neither draws
        /// anything under it.
        /// </summary>
        public static bool Shown(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (hides(t.gameObject))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool hides(GameObject go)
        {
            Canvas canvas = go.GetComponent<Canvas>();
            Animator animator = go.GetComponent<Animator>();
            return canvas != null && !canvas.enabled || animator != null && animator.Hidden;
        }

        private static void describe(GameObject go, string path, StringBuilder text)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            if (hides(go))
            {
                return;
            }
            var parts = new List<string>();
            foreach (Component component in go.GetComponents<Component>())
            {
                string part = describe(component);
                if (part != null)
                {
                    parts.Add(part);
                }
            }
            if (parts.Count > 0)
            {
                text.Append(path).Append(": ").Append(string.Join(" | ", parts.ToArray())).Append('\n');
            }
            List<GameObject> kids = children(go);
            foreach (GameObject child in kids)
            {
                describe(child, path + "/" + nameAmong(kids, child), text);
            }
        }

        private static string describe(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && !behaviour.enabled)
            {
                return null;
            }
            var selectable = component as Selectable;
            string state = selectable == null ? null : (selectable.IsInteractable() ? "interactable" : "not interactable");
            if (component is Text)
            {
                return "text " + quote(((Text)component).text);
            }
            if (component is TMP_Text)
            {
                return "text " + quote(((TMP_Text)component).text);
            }
            if (component is Image)
            {
                Sprite sprite = ((Image)component).overrideSprite;
                return sprite == null ? null : "image " + sprite.name;
            }
            if (component is Button)
            {
                return "button " + state;
            }
            if (component is Toggle)
            {
                return "toggle " + (((Toggle)component).isOn ? "on " : "off ") + state;
            }
            if (component is InputField)
            {
                return "input " + quote(((InputField)component).text) + " " + state;
            }
            if (component is TMP_InputField)
            {
                return "input " + quote(((TMP_InputField)component).text) + " " + state;
            }
            if (component is Slider)
            {
                return "slider " + ((Slider)component).value.ToString(CultureInfo.InvariantCulture) + " " + state;
            }
            return null;
        }

        private static string quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        /// <summary>
        /// Sends the event to the handlers on the first object from go upwards that has one
        /// (enabled, if a Behaviour); an exception in a handler is logged, as the event system does.
        /// </summary>
        private static GameObject execute<T>(GameObject go, Action<T> send) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (Component component in t.GetComponents<Component>())
                {
                    var behaviour = component as Behaviour;
                    if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                    {
                        handlers.Add((T)(object)component);
                    }
                }
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (T handler in handlers)
                {
                    try
                    {
                        send(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return t.gameObject;
            }
            return null;
        }

        private static GameObject pick(List<GameObject> siblings, string part)
        {
            foreach (GameObject go in siblings)
            {
                if (nameAmong(siblings, go) == part)
                {
                    return go;
                }
            }
            return null;
        }

        private static string nameAmong(List<GameObject> siblings, GameObject go)
        {
            int n = 0;
            foreach (GameObject sibling in siblings)
            {
                if (sibling.name == go.name)
                {
                    n++;
                }
                if (sibling == go)
                {
                    break;
                }
            }
            return n <= 1 ? go.name : go.name + "[" + n + "]";
        }

        private static List<GameObject> children(GameObject go)
        {
            var list = new List<GameObject>();
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                list.Add(t.GetChild(i).gameObject);
            }
            return list;
        }

        private static List<GameObject> roots()
        {
            var list = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded)
                {
                    list.AddRange(scene.GetRootGameObjects());
                }
            }
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go.transform.parent == null && go.scene.name == "DontDestroyOnLoad")
                {
                    list.Add(go);
                }
            }
            return list;
        }
    }
}
