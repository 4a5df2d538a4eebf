// Stand-in for UnityEngine.Resources: JSON prefabs and sprite sheets under the Resources folder next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>The first asset of the type in &lt;path&gt;.json (a prefab's component, a sprite, a texture), or null.</summary>
        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path + ".json");
            return File.Exists(file) ? Assets(file).Select(a => Match(a, type)).FirstOrDefault(a => a != null) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>Every asset of the type in &lt;path&gt;.json, or in the JSON files under the folder &lt;path&gt;.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var file = Path.Combine(Root, path + ".json");
            var dir = Path.Combine(Root, path);
            var files = File.Exists(file) ? new[] { file }
                : Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                : new string[0];
            return files.SelectMany(Assets).Select(a => Match(a, type)).Where(a => a != null).ToArray();
        }
        /// <summary>
        /// ClearCache has no counterpart in Unity's Resources. Until it is called, each JSON file
        /// is parsed only once, and later loads of that file return the same objects.
        /// </summary>
        internal static void ClearCache() => cache.Clear();

        static Object Match(Object asset, Type type) =>
            type.IsInstanceOfType(asset) ? asset : asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface) ? go.GetComponent(type) : null;

        static List<Object> Assets(string file)
        {
            if (cache.TryGetValue(file, out var list)) return list;
            var j = JObject.Parse(File.ReadAllText(file));
            list = new List<Object>();
            if (j["width"] != null && j["components"] == null)
            {
                var tex = new Texture2D((int)j["width"], (int)j["height"]) { name = (string)j["name"] ?? Path.GetFileNameWithoutExtension(file) };
                var ppu = (float?)j["pixelsPerUnit"] ?? 100f;
                var sprites = j["sprites"] as JArray ?? new JArray(new JObject { ["name"] = tex.name, ["x"] = 0, ["y"] = 0, ["width"] = tex.width, ["height"] = tex.height });
                foreach (JObject s in sprites)
                {
                    var sp = Sprite.Create(tex, new Rect((float)s["x"], (float)s["y"], (float)s["width"], (float)s["height"]),
                        new Vector2((float?)s["pivotX"] ?? 0.5f, (float?)s["pivotY"] ?? 0.5f), (float?)s["pixelsPerUnit"] ?? ppu);
                    sp.name = (string)s["name"];
                    list.Add(sp);
                }
                list.Add(tex);
            }
            else list.Add(Prefab(j, null));
            return cache[file] = list;
        }

        /// <summary>Builds a prefab asset: inactive in no scene, no Awake until instantiated. Fields are
        /// filled once the whole hierarchy exists, so that "./Child/Path" can point into it.</summary>
        static GameObject Prefab(JObject j, Transform parent)
        {
            var fields = new List<(Component, JObject)>();
            var go = Build(j, parent, fields);
            var outer = Serializer.prefabRoot;
            Serializer.prefabRoot = go.transform;
            try { foreach (var (comp, f) in fields) Serializer.Populate(comp, f); }
            finally { Serializer.prefabRoot = outer; }
            return go;
        }

        static GameObject Build(JObject j, Transform parent, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)j["name"] ?? "", true) { m_ActiveSelf = (bool?)j["active"] ?? true, layer = (int?)j["layer"] ?? 0 };
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            foreach (JObject c in j["components"] as JArray ?? new JArray())
            {
                // Components are found here by type name: the full name first, then the short
                // name. Unity prefabs refer to their scripts by asset GUID, not by name.
                var t = FindType((string)c["type"]);
                if (t == null) { Debug.LogWarning($"Unknown component type {c["type"]} in prefab {go.name}"); continue; }
                var comp = go.GetComponent(t) is Component e && e.GetType() == t ? e : go.AddComponent(t);
                if (c["fields"] is JObject f) fields.Add((comp, f));
                if (comp is Behaviour b && c["enabled"] != null) b.m_Enabled = (bool)c["enabled"];
            }
            foreach (JObject ch in j["children"] as JArray ?? new JArray()) Build(ch, go.transform, fields);
            return go;
        }

        static Type FindType(string name)
        {
            if (name == null) return null;
            if (types.TryGetValue(name, out var t)) return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs") || a == typeof(Object).Assembly)
                .SelectMany(a => a.GetTypes()).Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract).ToList();
            return types[name] = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name);
        }
    }
}
