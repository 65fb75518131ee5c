// FullSerializer replacement: reflection serializer to Newtonsoft.Json tokens, with versioned models and their migration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    /// <summary>
    /// Writes objects as JSON objects of their members. Kept members: public fields, fields marked
    /// [SerializeField], auto-properties with a public getter and any setter, and properties marked
    /// [SerializeField] that have a getter and a setter. [fsIgnore] and [NonSerialized] leave a member
    /// out. Enums are written by name, DateTime in round-trip form, dictionaries as JSON objects keyed
    /// by the key's text. A model with an fsObject version writes "$version"; data of a previous
    /// model is read as that model and built up to the asked type through the constructors that take
    /// the previous model. A value whose type differs from the declared one writes "$type".
    /// </summary>
    public class fsSerializer
    {
        private const string VersionKey = "$version";
        private const string TypeKey = "$type";

        private static readonly BindingFlags InstanceMembers =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<Type, List<Member>> _members = new Dictionary<Type, List<Member>>();

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                data = new fsData(write(storageType, instance, new List<object>()));
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail("Serializing " + storageType + " failed: " + e.Message);
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object result = instance;
            fsResult outcome = TryDeserialize(data, typeof(T), ref result);
            if (outcome.Succeeded)
            {
                instance = (T)result;
            }
            return outcome;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = read(data.Token, storageType, result);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                return fsResult.Fail("Deserializing " + storageType + " failed: " + inner.Message);
            }
        }

        private JToken write(Type declaredType, object value, List<object> path)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            Type type = value.GetType();
            if (type.IsEnum)
            {
                return new JValue(value.ToString());
            }
            if (value is string || type.IsPrimitive || value is decimal)
            {
                return new JValue(value);
            }
            if (value is DateTime)
            {
                return new JValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            if (value is DateTimeOffset)
            {
                return new JValue(((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture));
            }
            if (value is TimeSpan)
            {
                return new JValue(((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture));
            }
            if (value is Guid)
            {
                return new JValue(value.ToString());
            }

            if (!type.IsValueType)
            {
                // Unlike FullSerializer, which writes $id and $ref markers when it meets an object
                // again on the current path, this stub refuses the cycle, and TrySerialize returns
                // the exception's message as a failed fsResult.
                if (path.Any(o => ReferenceEquals(o, value)))
                {
                    throw new InvalidOperationException("a " + type + " refers back to itself; mark the back reference [fsIgnore]");
                }
                path.Add(value);
            }
            JToken result;
            var dictionary = value as IDictionary;
            var sequence = value as IEnumerable;
            if (dictionary != null)
            {
                Type valueType = dictionaryTypes(type)[1];
                var jObject = new JObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    jObject[keyToString(entry.Key)] = write(valueType, entry.Value, path);
                }
                result = jObject;
            }
            else if (sequence != null)
            {
                Type itemType = elementType(type);
                var jArray = new JArray();
                foreach (object item in sequence)
                {
                    jArray.Add(write(itemType, item, path));
                }
                result = jArray;
            }
            else
            {
                var jObject = new JObject();
                Type declared = Nullable.GetUnderlyingType(declaredType) ?? declaredType;
                if (declared != type)
                {
                    jObject[TypeKey] = type.FullName;
                }
                string version = versionOf(type);
                if (version != null)
                {
                    jObject[VersionKey] = version;
                }
                foreach (Member member in membersOf(type))
                {
                    jObject[member.Name] = write(member.Type, member.Get(value), path);
                }
                result = jObject;
            }
            if (!type.IsValueType)
            {
                path.RemoveAt(path.Count - 1);
            }
            return result;
        }

        private object read(JToken token, Type type, object existing)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            var jValue = token as JValue;
            if (jValue != null)
            {
                return readValue(jValue, type);
            }

            var jArray = token as JArray;
            if (jArray != null)
            {
                return readSequence(jArray, type);
            }

            var jObject = (JObject)token;
            if (type == typeof(object) || typeof(IDictionary).IsAssignableFrom(type) || isGenericDictionaryInterface(type))
            {
                if (type == typeof(object))
                {
                    type = typeof(Dictionary<string, object>);
                }
                return readDictionary(jObject, type);
            }

            JToken typeName = jObject[TypeKey];
            if (typeName != null)
            {
                type = findType((string)typeName);
                existing = null;
            }
            JToken storedVersion = jObject[VersionKey];
            string version = versionOf(type);
            if (storedVersion != null && version != null && (string)storedVersion != version)
            {
                return migrate(jObject, type, (string)storedVersion);
            }
            return readMembers(jObject, type, existing);
        }

        private object readValue(JValue jValue, Type type)
        {
            object raw = jValue.Value;
            if (type == typeof(object))
            {
                return raw;
            }
            if (type.IsEnum)
            {
                return raw is string ? Enum.Parse(type, (string)raw) : Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
            }
            if (type == typeof(string))
            {
                return raw as string ?? Convert.ToString(raw, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime))
            {
                return raw is DateTime ? raw : DateTime.Parse((string)raw, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse((string)raw, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse((string)raw, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Guid))
            {
                return new Guid((string)raw);
            }
            return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
        }

        private object readSequence(JArray jArray, Type type)
        {
            Type itemType = elementType(type);
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(itemType, jArray.Count);
                for (int i = 0; i < jArray.Count; i++)
                {
                    array.SetValue(read(jArray[i], itemType, null), i);
                }
                return array;
            }
            if (type.IsInterface)
            {
                type = typeof(List<>).MakeGenericType(itemType);
            }
            object collection = create(type);
            MethodInfo add = type.GetMethod("Add", new[] { itemType });
            if (add == null)
            {
                throw new NotSupportedException("no Add(" + itemType + ") on " + type);
            }
            foreach (JToken item in jArray)
            {
                add.Invoke(collection, new[] { read(item, itemType, null) });
            }
            return collection;
        }

        private object readDictionary(JObject jObject, Type type)
        {
            Type[] keyAndValue = dictionaryTypes(type);
            if (type.IsInterface)
            {
                type = typeof(Dictionary<,>).MakeGenericType(keyAndValue);
            }
            var dictionary = (IDictionary)create(type);
            foreach (JProperty property in jObject.Properties())
            {
                dictionary.Add(keyFromString(property.Name, keyAndValue[0]), read(property.Value, keyAndValue[1], null));
            }
            return dictionary;
        }

        private object readMembers(JObject jObject, Type type, object existing)
        {
            object instance = existing ?? create(type);
            foreach (Member member in membersOf(type))
            {
                JToken value;
                if (jObject.TryGetValue(member.Name, out value))
                {
                    member.Set(instance, read(value, member.Type, null));
                }
            }
            return instance;
        }

        /// <summary>
        /// Reads data written by a previous model of type, then builds each newer model from the one
        /// before it through its constructor taking that model, up to type.
        /// </summary>
        private object migrate(JObject jObject, Type type, string storedVersion)
        {
            List<Type> chain = chainTo(type, storedVersion);
            if (chain == null)
            {
                throw new InvalidOperationException("no previous model of " + type + " has the version \"" + storedVersion + "\"");
            }
            object model = readMembers(jObject, chain[chain.Count - 1], null);
            for (int i = chain.Count - 2; i >= 0; i--)
            {
                Type former = chain[i + 1];
                ConstructorInfo constructor = chain[i].GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { former }, null);
                if (constructor == null)
                {
                    throw new InvalidOperationException(chain[i] + " has no constructor taking its previous model " + former);
                }
                model = constructor.Invoke(new[] { model });
            }
            return model;
        }

        /// <summary>The models from type down to the previous model with the version; null if none has it.</summary>
        private static List<Type> chainTo(Type type, string version)
        {
            fsObjectAttribute attribute = objectAttribute(type);
            if (attribute == null || attribute.PreviousModels == null)
            {
                return null;
            }
            foreach (Type previous in attribute.PreviousModels)
            {
                List<Type> rest = versionOf(previous) == version ? new List<Type> { previous } : chainTo(previous, version);
                if (rest != null)
                {
                    rest.Insert(0, type);
                    return rest;
                }
            }
            return null;
        }

        private static fsObjectAttribute objectAttribute(Type type)
        {
            return (fsObjectAttribute)Attribute.GetCustomAttribute(type, typeof(fsObjectAttribute), false);
        }

        private static string versionOf(Type type)
        {
            fsObjectAttribute attribute = objectAttribute(type);
            return attribute == null ? null : attribute.VersionString;
        }

        private static object create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor != null ? constructor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        private static Type findType(string name)
        {
            Type type = Type.GetType(name);
            if (type != null)
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidOperationException("unknown type " + name);
        }

        private static bool isGenericDictionaryInterface(Type type)
        {
            return type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>);
        }

        private static Type[] dictionaryTypes(Type type)
        {
            Type generic = isGenericDictionaryInterface(type) ? type : type.GetInterfaces().FirstOrDefault(isGenericDictionaryInterface);
            return generic != null ? generic.GetGenericArguments() : new[] { typeof(string), typeof(object) };
        }

        private static Type elementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            Type generic = type.IsInterface && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return generic != null ? generic.GetGenericArguments()[0] : typeof(object);
        }

        private static string keyToString(object key)
        {
            return key is string ? (string)key : Convert.ToString(key, CultureInfo.InvariantCulture);
        }

        private static object keyFromString(string key, Type keyType)
        {
            if (keyType == typeof(string) || keyType == typeof(object))
            {
                return key;
            }
            if (keyType.IsEnum)
            {
                return Enum.Parse(keyType, key);
            }
            return Convert.ChangeType(key, keyType, CultureInfo.InvariantCulture);
        }

        private List<Member> membersOf(Type type)
        {
            List<Member> members;
            if (_members.TryGetValue(type, out members))
            {
                return members;
            }
            members = new List<Member>();
            var names = new HashSet<string>();
            for (Type level = type; level != null && level != typeof(object); level = level.BaseType)
            {
                foreach (FieldInfo field in level.GetFields(InstanceMembers))
                {
                    if (!field.Name.StartsWith("<") && !field.IsNotSerialized && !ignored(field)
                        && (field.IsPublic || serializeField(field)) && names.Add(field.Name))
                    {
                        members.Add(new Member(field));
                    }
                }
                foreach (PropertyInfo property in level.GetProperties(InstanceMembers))
                {
                    MethodInfo getter = property.GetGetMethod(true);
                    if (getter == null || property.GetSetMethod(true) == null || property.GetIndexParameters().Length > 0 || ignored(property))
                    {
                        continue;
                    }
                    bool auto = getter.IsDefined(typeof(CompilerGeneratedAttribute), false);
                    if ((serializeField(property) || (auto && getter.IsPublic)) && names.Add(property.Name))
                    {
                        members.Add(new Member(property));
                    }
                }
            }
            _members[type] = members;
            return members;
        }

        private static bool ignored(MemberInfo member)
        {
            return member.IsDefined(typeof(fsIgnoreAttribute), true);
        }

        /// <summary>UnityEngine.SerializeField, found by its name so this serializer needs no engine.</summary>
        private static bool serializeField(MemberInfo member)
        {
            return member.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeFieldAttribute");
        }

        private sealed class Member
        {
            private readonly FieldInfo _field;
            private readonly PropertyInfo _property;

            public Member(FieldInfo field)
            {
                _field = field;
                Name = field.Name;
                Type = field.FieldType;
            }

            public Member(PropertyInfo property)
            {
                _property = property;
                Name = property.Name;
                Type = property.PropertyType;
            }

            public string Name { get; private set; }

            public Type Type { get; private set; }

            public object Get(object instance)
            {
                return _field != null ? _field.GetValue(instance) : _property.GetValue(instance, null);
            }

            public void Set(object instance, object value)
            {
                if (_field != null)
                {
                    _field.SetValue(instance, value);
                }
                else
                {
                    _property.SetValue(instance, value, null);
                }
            }
        }
    }
}
