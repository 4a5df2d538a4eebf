// Stand-in for UnityEngine.Transform and RectTransform: a real hierarchy with local/world math.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            p = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>Re-parents; activation changes that follow raise OnEnable/OnDisable.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a Transform a child of itself or its children."); return; }
            Vector3 wp = position, ws = lossyScale; var wr = rotation;
            var go = m_GameObject;
            var was = go.activeInHierarchy;
            if (p == null) go.m_Scene = root.m_GameObject.m_Scene;
            m_Parent?.m_Children.RemoveAll(t => ReferenceEquals(t, this));
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_LocalScale = p == null ? ws : Div(ws, p.lossyScale);
            }
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.Roots(m_GameObject.m_Scene).IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root Transform keeps its place in this stub, whereas Unity's SetSiblingIndex also
            // reorders root objects within their scene.
            if (m_Parent == null) return;
            var l = m_Parent.m_Children;
            l.RemoveAll(t => ReferenceEquals(t, this));
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'; inactive children too.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.m_Children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        internal virtual void CopyFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale;
        }

        /// <summary>Swaps a GameObject's Transform for a RectTransform, keeping place, parent and children.</summary>
        internal static Transform Replace(Transform old, Transform now)
        {
            var go = old.m_GameObject;
            now.CopyFrom(old);
            now.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = now;
            foreach (var c in old.m_Children) { c.m_Parent = now; now.m_Children.Add(c); }
            old.m_Children.Clear();
            go.m_Components[go.m_Components.IndexOf(old)] = now;
            go.transform = now;
            old.m_Destroyed = true;
            return now;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100, 100);

        Vector2 Size => m_Parent is RectTransform p ? Vector2.Scale(p.Size, anchorMax - anchorMin) + sizeDelta : sizeDelta;
        Vector2 AnchorPoint
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return Vector2.zero;
                var r = p.rect;
                return r.position + Vector2.Scale(r.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }
        public Rect rect { get { var s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); } }
        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorPoint;
            set { var a = value + AnchorPoint; m_LocalPosition = new Vector3(a.x, a.y, m_LocalPosition.z); }
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }
}
