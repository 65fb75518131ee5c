// JsonDiffPatch replacement: applies RFC 6902 operations to a JSON tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace JsonDiffPatch
{
    public class JsonPatcher
    {
        /// <summary>Applies the operations in order; an operation that does not fit the tree throws.</summary>
        public void Patch(ref JToken target, PatchDocument document)
        {
            foreach (Operation operation in document.Operations)
            {
                switch (operation.Op)
                {
                    case "add":
                        target = add(target, operation.Path, operation.Value.DeepClone());
                        break;
                    case "remove":
                        target = remove(target, operation.Path);
                        break;
                    case "replace":
                        target = add(remove(target, operation.Path), operation.Path, operation.Value.DeepClone());
                        break;
                    case "move":
                        JToken moved = find(target, operation.From);
                        target = add(remove(target, operation.From), operation.Path, moved);
                        break;
                    case "copy":
                        target = add(target, operation.Path, find(target, operation.From).DeepClone());
                        break;
                    case "test":
                        if (!JToken.DeepEquals(find(target, operation.Path), operation.Value))
                        {
                            throw new InvalidOperationException("test failed at " + operation.Path);
                        }
                        break;
                    default:
                        throw new InvalidOperationException("unknown patch operation " + operation.Op);
                }
            }
        }

        private static List<string> segments(string path)
        {
            if (path == "")
            {
                return new List<string>();
            }
            if (!path.StartsWith("/"))
            {
                throw new InvalidOperationException("bad JSON pointer " + path);
            }
            return path.Substring(1).Split('/').Select(s => s.Replace("~1", "/").Replace("~0", "~")).ToList();
        }

        private static JToken child(JToken parent, string segment, string path)
        {
            var jObject = parent as JObject;
            JToken result = null;
            if (jObject != null)
            {
                result = jObject[segment];
            }
            else if (parent is JArray)
            {
                int index = arrayIndex((JArray)parent, segment, path, false);
                result = parent[index];
            }
            if (result == null)
            {
                throw new InvalidOperationException("nothing at " + path);
            }
            return result;
        }

        private static int arrayIndex(JArray array, string segment, string path, bool forInsert)
        {
            if (forInsert && segment == "-")
            {
                return array.Count;
            }
            int index;
            if (!int.TryParse(segment, NumberStyles.None, CultureInfo.InvariantCulture, out index) || index > array.Count || (!forInsert && index == array.Count))
            {
                throw new InvalidOperationException("bad array index at " + path);
            }
            return index;
        }

        private static JToken find(JToken root, string path)
        {
            JToken current = root;
            foreach (string segment in segments(path))
            {
                current = child(current, segment, path);
            }
            return current;
        }

        private static JToken add(JToken root, string path, JToken value)
        {
            List<string> parts = segments(path);
            if (parts.Count == 0)
            {
                return value;
            }
            JToken parent = root;
            for (int i = 0; i < parts.Count - 1; i++)
            {
                parent = child(parent, parts[i], path);
            }
            string last = parts[parts.Count - 1];
            if (parent is JObject)
            {
                ((JObject)parent)[last] = value;
            }
            else if (parent is JArray)
            {
                ((JArray)parent).Insert(arrayIndex((JArray)parent, last, path, true), value);
            }
            else
            {
                throw new InvalidOperationException("no object or array to add to at " + path);
            }
            return root;
        }

        private static JToken remove(JToken root, string path)
        {
            if (path == "")
            {
                return JValue.CreateNull();
            }
            JToken target = find(root, path);
            if (target.Parent is JProperty)
            {
                target.Parent.Remove();
            }
            else
            {
                target.Remove();
            }
            return root;
        }
    }
}
