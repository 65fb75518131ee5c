// Engine stand-in (UnityEngine): Unity's serialization rules (public and [SerializeField] fields, no properties) and JsonUtility on Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class UnitySerialization
    {
        private static JsonSerializerSettings _settings;

        public static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)))
            {
                return false;
            }
            return IsSerializableType(f.FieldType, true);
        }

        public static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return !typeof(YieldInstruction).IsAssignableFrom(t);
            }
            return t.IsSerializable;
        }

        /// <summary>
        /// Unity's serializer never leaves a serialized string, array, list or serializable class null:
        /// fills such fields (of the game's types) with empty values, then calls OnAfterDeserialize where implemented.
        /// </summary>
        public static void FillNulls(object obj, int depth)
        {
            if (obj == null || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(obj) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string))
                {
                    value = "";
                }
                else if (t.IsArray)
                {
                    value = Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = Activator.CreateInstance(t);
                }
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
                {
                    value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(t, true)
                        : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                    FillNulls(value, depth + 1);
                    AfterDeserialize(value);
                }
                if (value != null)
                {
                    f.SetValue(obj, value);
                }
            }
        }

        public static void BeforeSerialize(object obj)
        {
            var r = obj as ISerializationCallbackReceiver;
            if (r != null)
            {
                try
                {
                    r.OnBeforeSerialize();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void AfterDeserialize(object obj)
        {
            var r = obj as ISerializationCallbackReceiver;
            if (r != null)
            {
                try
                {
                    r.OnAfterDeserialize();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static JsonSerializerSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new JsonSerializerSettings
                    {
                        ContractResolver = new UnityContractResolver(),
                        MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                        ObjectCreationHandling = ObjectCreationHandling.Replace,
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        Converters = { new UnityObjectConverter() },
                    };
                }
                return _settings;
            }
        }

        public static JsonSerializer Serializer()
        {
            return JsonSerializer.Create(Settings);
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// Writes the serialized fields of a UnityEngine.Object (the converter would write a reference).
        public static JObject ToJObject(object obj, JsonSerializer serializer)
        {
            var jo = new JObject();
            BeforeSerialize(obj);
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                jo[NameOf(f)] = v == null ? JValue.CreateNull() : JToken.FromObject(v, serializer);
            }
            return jo;
        }

        public static void Populate(JObject jo, object target, JsonSerializer serializer)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                JToken token;
                if (!jo.TryGetValue(NameOf(f), out token))
                {
                    continue;
                }
                f.SetValue(target, token.Type == JTokenType.Null ? null : token.ToObject(f.FieldType, serializer));
            }
            FillNulls(target, 0);
            AfterDeserialize(target);
        }

        private static string NameOf(FieldInfo f)
        {
            var a = (JsonPropertyAttribute)Attribute.GetCustomAttribute(f, typeof(JsonPropertyAttribute));
            // Unity's JsonUtility knows nothing of Newtonsoft.Json attributes and always uses the
            // field name, while this stub writes and reads a [JsonProperty] name in its place
            // where one is set.
            return a != null && a.PropertyName != null ? a.PropertyName : f.Name;
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                foreach (FieldInfo f in SerializedFields(objectType))
                {
                    list.Add(f);
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    c.DefaultCreator = () => System.Runtime.Serialization.FormatterServices.GetUninitializedObject(objectType);
                }
                if (!objectType.IsValueType && objectType.Assembly != typeof(Object).Assembly)
                {
                    c.OnSerializingCallbacks.Add((o, context) => BeforeSerialize(o));
                    c.OnDeserializedCallbacks.Add((o, context) =>
                    {
                        FillNulls(o, 0);
                        AfterDeserialize(o);
                    });
                }
                return c;
            }
        }
    }

    /// Reads {"$ref": "Path/Of/Asset"} as Resources.Load(path, fieldType); writes {"instanceID": id}.
    internal sealed class UnityObjectConverter : JsonConverter
    {
        private static Type FindComponentType(string name)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.String)
            {
                return Resources.Load((string)token, objectType);
            }
            var jo = token as JObject;
            if (jo == null)
            {
                return null;
            }
            JToken r;
            if (jo.TryGetValue("$ref", out r))
            {
                // {"$ref": "Path", "$component": "TypeName"}: one component among several on the object.
                JToken c;
                if (jo.TryGetValue("$component", out c))
                {
                    Type componentType = FindComponentType((string)c);
                    if (componentType != null && objectType.IsAssignableFrom(componentType))
                    {
                        objectType = componentType;
                    }
                }
                Object loaded = Resources.Load((string)r, objectType);
                if ((object)loaded == null)
                {
                    Debug.LogWarning("Asset reference not found: " + (string)r + " (" + objectType.Name + ")");
                }
                return loaded;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                var so = (ScriptableObject)Activator.CreateInstance(objectType, true);
                UnitySerialization.Populate(jo, so, serializer);
                Engine.ScriptableObjectCreated(so);
                return so;
            }
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var o = value as Object;
            if (o == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(o.GetInstanceID());
            writer.WriteEndObject();
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonSerializer s = UnitySerialization.Serializer();
            s.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            JToken token = obj is Object ? UnitySerialization.ToJObject(obj, s) : JToken.FromObject(obj, s);
            return token.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            // A top-level JSON array or primitive is read here by Newtonsoft.Json, unlike Unity's
            // JsonUtility, which throws an ArgumentException because the JSON must represent an
            // object type.
            return JsonConvert.DeserializeObject(json, type, UnitySerialization.Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
            {
                return;
            }
            JsonSerializer s = UnitySerialization.Serializer();
            if (objectToOverwrite is Object)
            {
                UnitySerialization.Populate(JObject.Parse(json), objectToOverwrite, s);
                return;
            }
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)))
            {
                s.Populate(reader, objectToOverwrite);
            }
        }
    }
}
