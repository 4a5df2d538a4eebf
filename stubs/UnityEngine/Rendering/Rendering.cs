// Stand-in for Unity's renderers, materials, meshes, cameras and gizmos: plain state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// The same material is returned every time, while Unity's getter gives the renderer its
        /// own copy on first access.
        /// </summary>
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public float widthMultiplier { get; set; } = 1;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the array here, while Unity logs an error unless
            // positionCount was raised first.
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
        }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Mesh : Object
    {
        /// <summary>A unit quad, as a sprite mesh has.</summary>
        public Vector3[] vertices { get; set; } = { new Vector3(-.5f, -.5f, 0), new Vector3(.5f, -.5f, 0), new Vector3(-.5f, .5f, 0), new Vector3(.5f, .5f, 0) };
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
    }

    /// <summary>An orthographic camera over the Screen.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // This takes the first enabled camera whatever its tag, while Unity only returns
                // an enabled camera tagged MainCamera.
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => Mathf.RoundToInt(Screen.width * rect.width);
        public int pixelHeight => Mathf.RoundToInt(Screen.height * rect.height);
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            float h = orthographicSize;
            return new Vector3(c.x + (position.x / Mathf.Max(1, pixelWidth) - .5f) * 2 * h * aspect,
                c.y + (position.y / Mathf.Max(1, pixelHeight) - .5f) * 2 * h, c.z + position.z);
        }
    }

    /// <summary>Editor drawing: no-ops.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
