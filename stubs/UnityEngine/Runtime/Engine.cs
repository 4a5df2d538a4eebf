// Stand-in for Unity's player loop: the frame loop, lifecycle calls, destruction and cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The frame loop that the host and the tests drive.</summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>Raised once per frame after coroutines, before LateUpdate (tweens and other tickers hook here).</summary>
        public static event Action Ticked;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        internal static bool InFrame { get; private set; }

        /// <summary>One frame: input edges, time, Start, Update, invokes, coroutines, Ticked, LateUpdate, destruction, scene loads.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            InFrame = true;
            try
            {
                Input.BeginFrame();
                Time.Advance(deltaTime);
                var starting = pendingStart;
                pendingStart = new List<MonoBehaviour>();
                foreach (var b in starting)
                {
                    if (b.m_Destroyed || b.m_Started) continue;
                    if (!b.isActiveAndEnabled) { pendingStart.Add(b); continue; }
                    b.m_Started = true;
                    CallMagic(b, "Start");
                }
                // No FixedUpdate or OnGUI is called in this loop, unlike Unity's, which runs
                // FixedUpdate before Update.
                ForEachLive("Update");
                foreach (var i in invokes.ToArray())
                {
                    if (i.owner.m_Destroyed) { invokes.Remove(i); continue; }
                    if (Time.time < i.due || !invokes.Contains(i)) continue;
                    if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                    // A method name that is not found is skipped without any message; Unity logs
                    // an error when Invoke targets a missing method.
                    CallMagic(i.owner, i.method);
                }
                foreach (var c in coroutines.ToArray()) c.Tick();
                coroutines.RemoveAll(c => c.m_Done || c.m_Stopped);
                foreach (Action a in Ticked?.GetInvocationList() ?? new Delegate[0])
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                ForEachLive("LateUpdate");
                ProcessDestroys();
                SceneManager.EndOfFrame();
                ProcessDestroys();
                objects.RemoveAll(o => o.m_Destroyed);
                behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally { InFrame = false; }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step(deltaTime);
        }

        /// <summary>Destroys every object and clears scenes, time, input, invokes, coroutines, loaded resources and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.ClearState();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            QuitRequested = false;
            Application.OpenedURLs.Clear();
        }

        static void ForEachLive(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) CallMagic(b, method);
        }

        internal static List<Transform> Roots(int scene) =>
            objects.Where(o => !o.m_Destroyed && o.transform.m_Parent == null && o.m_Scene == scene).Select(o => o.transform).ToList();

        static MethodInfo Find(Type type, string name, bool message)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, message), out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (message ? 1 : 0))
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return methods[(type, name, message)] = m;
            }
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
                }
                var r = m.Invoke(b, args);
                if (r is System.Collections.IEnumerator e && b.m_GameObject.activeInHierarchy) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
            catch (Exception e) { Debug.LogException(e, b); }
        }

        /// <summary>Calls a lifecycle method by name (private and inherited too); exceptions are logged.</summary>
        internal static void CallMagic(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, false);
            if (m != null) Invoke(b, m, null);
        }

        internal static bool CallMessage(MonoBehaviour b, string name, object value)
        {
            var m = Find(b.GetType(), name, true);
            if (m == null) return false;
            Invoke(b, m, value);
            return true;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            mb.m_Awakened = true;
            CallMagic(mb, "Awake");
            pendingStart.Add(mb);
            if (mb.enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMagic(mb, "OnEnable");
        }

        /// <summary>Raises Awake/OnEnable (activated) or OnDisable (deactivated) over the object and its children.</summary>
        internal static void ActiveChanged(GameObject go, bool activated)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.m_ActiveSelf && g != go) return;
                list.Add(g);
                foreach (var c in g.transform.m_Children) Walk(c.m_GameObject);
            }
            Walk(go);
            foreach (var g in list)
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed || g.activeInHierarchy != activated) continue;
                    if (activated) { if (!mb.m_Awakened) Awaken(mb); else if (mb.enabled) CallMagic(mb, "OnEnable"); }
                    else { StopCoroutines(mb); if (mb.m_Awakened && mb.enabled) CallMagic(mb, "OnDisable"); }
                }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (c.m_Owner == mb) c.m_Stopped = true;
        }

        internal static void QueueDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));

        static void ProcessDestroys()
        {
            var now = pendingDestroy.Where(d => d.due <= Time.time).ToList();
            pendingDestroy.RemoveAll(d => d.due <= Time.time);
            foreach (var d in now) DestroyNow(d.obj);
        }

        /// <summary>Destroys at once: OnDisable, OnDestroy, detach; the object then reads as null.</summary>
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) { go.m_ActiveSelf = false; ActiveChanged(go, false); go.m_ActiveSelf = true; }
                void Kill(GameObject g)
                {
                    foreach (var c in g.transform.m_Children.ToArray()) Kill(c.m_GameObject);
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awakened && !mb.m_Destroyed) CallMagic(mb, "OnDestroy");
                        c.m_Destroyed = true;
                    }
                    g.m_Destroyed = true;
                }
                Kill(go);
                go.transform.m_Parent?.m_Children.RemoveAll(t => ReferenceEquals(t, go.transform));
                invokes.RemoveAll(i => i.owner.m_Destroyed);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.m_Awakened && mb.isActiveAndEnabled) CallMagic(mb, "OnDisable");
                    if (mb.m_Awakened) CallMagic(mb, "OnDestroy");
                    invokes.RemoveAll(i => i.owner == mb);
                }
                c.m_GameObject?.m_Components.RemoveAll(x => ReferenceEquals(x, c));
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        /// <summary>Instantiate: clones the hierarchy and serialized fields, remapping references inside it, then wakes the clone.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (parent == null) parent = null;
            var src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject Build(GameObject s)
            {
                var d = new GameObject(s.name, true) { m_ActiveSelf = s.m_ActiveSelf, layer = s.layer, tag = s.tag };
                map[s] = d;
                foreach (var c in s.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    var n = d.AddInternal(c.GetType());
                    map[c] = n;
                    if (n is Transform t) t.CopyFrom((Transform)c); else pairs.Add((c, n));
                }
                foreach (var ch in s.transform.m_Children) { var dc = Build(ch.m_GameObject).transform; dc.m_Parent = d.transform; d.transform.m_Children.Add(dc); }
                return d;
            }
            var root = Build(src);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) Serializer.CopyFields(s, d, map);
            var rt = root.transform;
            if (pos == null && worldStays) { pos = src.transform.position; rot = src.transform.rotation; }
            if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
            if (pos != null) { rt.position = pos.Value; rt.rotation = rot.Value; }
            void Wake(GameObject g)
            {
                g.m_IsAsset = false;
                g.m_Scene = SceneManager.ActiveHandle;
                objects.Add(g);
                foreach (var c in g.m_Components) if (c is MonoBehaviour mb) behaviours.Add(mb);
                foreach (var ch in g.transform.m_Children) Wake(ch.m_GameObject);
            }
            Wake(root);
            if (root.activeInHierarchy) ActiveChanged(root, true);
            return (Object)map[original];
        }
    }
}
