// Stand-in for Unity's serializer: serialized fields get their defaults, clones copy them, and JSON assets fill them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's serializer for tests. SerializedFields picks the fields Unity would keep, and
    /// Normalize fills null strings, arrays, lists and serializable classes the way they look after
    /// a load. CopyFields clones those fields for instantiation, remapping object references
    /// through the map. FromJson fills fields from JSON, loading Object fields by Resources path.
    /// FindType caches found types by name.
    /// </summary>
    public static class Serialization
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], base classes included.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        public static bool IsSerializableClass(Type t)
        {
            // Unity serializes a [Serializable] class even when it has no parameterless
            // constructor, but this stub also requires one. So Normalize leaves such a null field
            // null, and Copy hands back the same instance instead of cloning it.
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.IsGenericTypeDefinition && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        public static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>As after Unity deserializes: no null string, array, list or serializable class in a serialized field.</summary>
        public static void Normalize(object target, int depth = 0)
        {
            if (target == null || depth > 6)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray && t.GetArrayRank() == 1)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t, true);
                    Normalize(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8)
                return value;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string)
                return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        /// <summary>A type by full name, else by simple name among the program's own (non-system) assemblies.</summary>
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
                return found;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            found = assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            foreach (Assembly asm in assemblies)
            {
                string asmName = asm.GetName().Name;
                if (found != null || asmName.StartsWith("System") || asmName.StartsWith("Microsoft") || asmName == "netstandard" || asmName.StartsWith("xunit"))
                    continue;
                try
                {
                    found = asm.GetTypes().FirstOrDefault(x => x.Name == name && !x.IsNested);
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }
            if (found != null)
                types[name] = found;
            return found;
        }

        /// <summary>Fills the serialized fields of an asset from a JSON object, by field name. A string in an Object field is a Resources path.</summary>
        public static void FromJson(object target, JsonElement json)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(target, Read(value, f.FieldType));
        }

        private static object Read(JsonElement json, Type t)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return null;
            if (t == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (t == typeof(bool))
                return json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0;
            if (t.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(t, json.GetString()) : Enum.ToObject(t, json.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return Convert.ChangeType(json.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t))
                return json.ValueKind == JsonValueKind.String ? Resources.Load(json.GetString(), t) : null;
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Color32))
                return ReadStruct(json, t);
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                JsonElement[] items = json.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(e, items.Length);
                for (int i = 0; i < items.Length; i++)
                    a.SetValue(Read(items[i], e), i);
                return a;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in json.EnumerateArray())
                    list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            // Like Unity, a serializable class without a parameterless constructor is filled without running one.
            object obj = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Normalize(obj);
            foreach (FieldInfo f in t.IsValueType ? t.GetFields() : SerializedFields(t))
                if (json.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }

        private static object ReadStruct(JsonElement json, Type t)
        {
            object box = Activator.CreateInstance(t);
            if (json.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement v in json.EnumerateArray())
                    fs[i].SetValue(box, Convert.ChangeType(v.GetDouble(), fs[i++].FieldType));
                return box;
            }
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = t.GetField(p.Name);
                if (f != null)
                    f.SetValue(box, Convert.ChangeType(p.Value.GetDouble(), f.FieldType));
            }
            return box;
        }
    }
}
