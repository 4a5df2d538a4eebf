// Stand-in for UnityEngine.Object: fake null after Destroy, Instantiate by cloning, object lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        /// <summary>
        /// IDs start at 1 and only grow, unlike Unity, where objects created at runtime get
        /// negative IDs.
        /// </summary>
        internal int m_Id = Interlocked.Increment(ref s_NextId);
        internal bool m_Destroyed;
        string m_Name;

        public string name
        {
            get => this is Component c && c.m_GameObject != null ? c.m_GameObject.name : m_Name ?? "";
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.name = value; else m_Name = value; }
        }

        public int GetInstanceID() => m_Id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => m_Id;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Destroys at the end of the frame (or t seconds later); the object reads as null afterwards.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go != null) go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

        /// <summary>Active objects in loaded scenes whose GameObject or a component is a T.</summary>
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Find(type).ToArray();

        static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal virtual Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.m_Id = Interlocked.Increment(ref s_NextId);
            o.m_Destroyed = false;
            o.m_Name = m_Name + "(Clone)";
            return o;
        }
    }
}
