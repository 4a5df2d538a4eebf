// Stand-in for UnityEngine.SceneManagement: named scenes without content; loading replaces the objects not kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.names.TryGetValue(handle, out var n) ? n : null;
        public bool IsValid() => handle != 0 && SceneManager.names.ContainsKey(handle);
        public bool Equals(Scene o) => handle == o.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static readonly List<string> order = new List<string>();
        internal const int DontDestroyHandle = 1;
        static int nextHandle = 2;
        internal static int ActiveHandle { get; private set; }
        static readonly List<(string name, AsyncOperation op)> loading = new List<(string, AsyncOperation)>();
        static readonly List<string> deferred = new List<string>();

        static SceneManager() => Reset();

        /// <summary>Raised after a scene load has replaced the objects.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene(ActiveHandle);

        /// <summary>Loads at the end of the current frame, or at once when called between frames.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (Engine.InFrame) deferred.Add(sceneName); else Load(sceneName);
        }

        /// <summary>Reaches progress 0.9 at the end of the frame; activates there once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            loading.Add((sceneName, op));
            return op;
        }

        internal static void EndOfFrame()
        {
            var d = deferred.ToArray();
            deferred.Clear();
            foreach (var n in d) Load(n);
            foreach (var l in loading.ToArray())
            {
                l.op.progress = 0.9f;
                if (!l.op.allowSceneActivation) continue;
                loading.Remove(l);
                Load(l.name);
                l.op.Complete();
            }
        }

        /// <summary>
        /// Any name loads as an empty scene, unlike Unity, which logs an error for a scene that is
        /// not in the build settings and loads nothing.
        /// </summary>
        static void Load(string sceneName)
        {
            foreach (var go in Engine.objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Scene != DontDestroyHandle) Engine.DestroyNow(go);
            Engine.objects.RemoveAll(o => o.m_Destroyed);
            names.Remove(ActiveHandle);
            ActiveHandle = nextHandle++;
            names[ActiveHandle] = sceneName;
            if (!order.Contains(sceneName)) order.Add(sceneName);
            Time.levelLoadTime = Time.time;
            try { sceneLoaded?.Invoke(new Scene(ActiveHandle), LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            names.Clear(); loading.Clear(); deferred.Clear(); sceneLoaded = null;
            names[DontDestroyHandle] = "DontDestroyOnLoad";
            ActiveHandle = nextHandle++;
            names[ActiveHandle] = "";
        }
    }
}
