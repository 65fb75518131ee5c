// Server stand-in: RFC 6902 JSON Patch (add, remove, replace, move, copy, test) with RFC 6901 pointers, for the save patches.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal static class JsonPatch
    {
        /// <summary>Applies the operations in order and returns the new document; throws FormatException when one fails.</summary>
        public static JToken Apply(JToken document, JArray operations)
        {
            foreach (var operation in operations)
            {
                var op = operation as JObject;
                if (op == null) throw new FormatException("an operation is not an object");
                document = ApplyOne(document, op);
            }
            return document;
        }

        private static JToken ApplyOne(JToken doc, JObject op)
        {
            string kind = Exchange.Str(op, "op");
            string path = Exchange.Str(op, "path");
            if (path == null) throw new FormatException("operation without path");
            JToken removed;
            switch (kind)
            {
                case "add":
                    return Add(doc, path, Value(op));
                case "remove":
                    return Remove(doc, path, out removed);
                case "replace":
                    return Replace(doc, path, Value(op));
                case "move":
                    return Add(Remove(doc, From(op), out removed), path, removed);
                case "copy":
                    return Add(doc, path, Get(doc, From(op)).DeepClone());
                case "test":
                    if (!JToken.DeepEquals(Get(doc, path), Value(op))) throw new FormatException("test failed at " + path);
                    return doc;
                default:
                    throw new FormatException("unknown op " + kind);
            }
        }

        private static JToken Value(JObject op)
        {
            JToken value;
            if (!op.TryGetValue("value", out value)) throw new FormatException("operation without value");
            return value.DeepClone();
        }

        private static string From(JObject op)
        {
            string from = Exchange.Str(op, "from");
            if (from == null) throw new FormatException("operation without from");
            return from;
        }

        private static string[] Tokens(string pointer)
        {
            if (pointer.Length == 0) return new string[0];
            if (pointer[0] != '/') throw new FormatException("bad pointer " + pointer);
            return pointer.Substring(1).Split('/').Select(t => t.Replace("~1", "/").Replace("~0", "~")).ToArray();
        }

        public static JToken Get(JToken doc, string pointer)
        {
            var target = doc;
            foreach (var token in Tokens(pointer))
            {
                target = Child(target, token);
                if (target == null) throw new FormatException("no value at " + pointer);
            }
            return target;
        }

        private static JToken Child(JToken parent, string token)
        {
            var obj = parent as JObject;
            if (obj != null) return obj[token];
            var array = parent as JArray;
            int index;
            // This stub reads array indexes with int.TryParse, so it also takes tokens such as
            // "01", "+1" or " 1" as indexes, unlike RFC 6901, which allows only "0" or digits
            // without a leading zero and treats anything else as no index.
            if (array != null && int.TryParse(token, out index) && index >= 0 && index < array.Count) return array[index];
            return null;
        }

        private static JToken Parent(JToken doc, string pointer, out string last)
        {
            var tokens = Tokens(pointer);
            last = tokens[tokens.Length - 1];
            int cut = pointer.LastIndexOf('/');
            return Get(doc, pointer.Substring(0, cut));
        }

        private static JToken Add(JToken doc, string path, JToken value)
        {
            if (path.Length == 0) return value;
            string last;
            var parent = Parent(doc, path, out last);
            var obj = parent as JObject;
            var array = parent as JArray;
            int index;
            if (obj != null) obj[last] = value;
            else if (array != null && last == "-") array.Add(value);
            else if (array != null && int.TryParse(last, out index) && index >= 0 && index <= array.Count) array.Insert(index, value);
            else throw new FormatException("cannot add at " + path);
            return doc;
        }

        private static JToken Replace(JToken doc, string path, JToken value)
        {
            var target = Get(doc, path);
            if (path.Length == 0) return value;
            target.Replace(value);
            return doc;
        }

        private static JToken Remove(JToken doc, string path, out JToken removed)
        {
            removed = Get(doc, path);
            if (path.Length == 0) return JValue.CreateNull();
            string last;
            var parent = Parent(doc, path, out last);
            if (parent is JObject) ((JObject)parent).Remove(last);
            else ((JArray)parent).RemoveAt(int.Parse(last));
            removed = removed.DeepClone();
            return doc;
        }
    }
}
