// Stand-in for Unity's serializer: default values of serialized fields, field cloning, JSON field filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly HashSet<Type> bases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(UnityEventBase) };

        static bool IsSerialized(FieldInfo f) => f.IsPublic || f.IsDefined(typeof(SerializeField), false)
            || f.GetCustomAttributes(false).Any(a => a.GetType().Name == "OdinSerializeAttribute");

        /// <summary>Serialized fields (public or marked) up the hierarchy; with allEngine, every field the engine stand-ins declare.</summary>
        internal static FieldInfo[] Fields(Type type, bool allEngine)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, allEngine), out var r)) return r;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !bases.Contains(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (allEngine && t.Assembly == engine || IsSerialized(f)))
                            list.Add(f);
                return cache[(type, allEngine)] = list.ToArray();
            }
        }

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly
            && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Like Unity's serializer: null serialized strings, arrays, lists and serializable classes get values.</summary>
        internal static void InitDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType(), false))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = New(t);
                else if (IsPlainClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = New(t);
                    InitDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType(), true)) f.SetValue(dst, Clone(f.GetValue(src), map, 0));
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static object Clone(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || depth > 10) return v;
            // Unity's Instantiate carries a UnityEvent's persistent listeners over to the copy.
            // This stub does not: every UnityEvent field gets a new instance made by its
            // constructor, and nothing is copied from the source event.
            if (v is UnityEventBase) return New(t);
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            // Unity does not serialize dictionaries, so after Unity's Instantiate a clone's
            // dictionary field holds only what its initializer made. Here, a public or marked
            // generic dictionary field is copied entry by entry.
            if (v is IDictionary d && t.IsGenericType)
            {
                var n = (IDictionary)New(t);
                foreach (DictionaryEntry e in d) n[Clone(e.Key, map, depth + 1)] = Clone(e.Value, map, depth + 1);
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)New(t);
                foreach (var e in l) n.Add(Clone(e, map, depth + 1));
                return n;
            }
            if (!IsPlainClass(t)) return v;
            var c = New(t);
            foreach (var f in Fields(t, false)) f.SetValue(c, Clone(f.GetValue(v), map, depth + 1));
            return c;
        }

        /// <summary>The prefab being filled: "./Child/Path" (or ".") in an Object field points into it.</summary>
        [ThreadStatic] internal static Transform prefabRoot;

        /// <summary>Reads/writes serialized fields only; a string where an Object is expected is a Resources path.</summary>
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.Assembly == typeof(object).Assembly ? base.GetSerializableMembers(t) : Fields(t, false).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType == JsonToken.String && ((string)r.Value).StartsWith("."))
                {
                    var at = ((string)r.Value).Length > 2 ? prefabRoot?.Find(((string)r.Value).Substring(2)) : prefabRoot;
                    if (at == null) return null;
                    return t == typeof(GameObject) ? at.gameObject : at.GetComponent(t);
                }
                if (r.TokenType == JsonToken.String) return Resources.Load((string)r.Value, t);
                if (r.TokenType != JsonToken.StartObject || !typeof(ScriptableObject).IsAssignableFrom(t)) { r.Skip(); return null; }
                var o = New(t);
                InitDefaults(o);
                s.Populate(r, o);
                return o;
            }
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteValue((v as Object)?.name);
        }

        static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new Resolver(), Converters = { new AssetConverter() } });

        /// <summary>Fills fields (or writable properties) of a component from a JSON object.</summary>
        internal static void Populate(object target, JObject fields)
        {
            var t = target.GetType();
            foreach (var p in fields.Properties())
            {
                try
                {
                    var f = Fields(t, true).FirstOrDefault(x => x.Name == p.Name) ?? Fields(t, false).FirstOrDefault(x => x.Name == p.Name);
                    if (f != null) { f.SetValue(target, p.Value.ToObject(f.FieldType, json)); continue; }
                    var prop = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (prop != null && prop.CanWrite) prop.SetValue(target, p.Value.ToObject(prop.PropertyType, json));
                    else Debug.LogWarning($"No field {p.Name} on {t.Name}");
                }
                catch (Exception e) { Debug.LogWarning($"Cannot set {t.Name}.{p.Name}: {e.Message}"); }
            }
        }
    }
}
