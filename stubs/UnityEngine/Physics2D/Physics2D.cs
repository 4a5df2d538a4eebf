// Stand-in for Unity's 2D physics: colliders and bodies keep plain state; there is no solver, so
// bodies stay at rest and trigger and collision messages come from callers. The queries answer from
// the enabled colliders of active objects, rotation aside: a box collider by its box, a collider
// beside a Tilemap by the cells that hold a tile, any other collider as the point at its offset.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class CompositeCollider2D : Collider2D { }

    /// <summary>3-D collider, present only as a message parameter type.</summary>
    public class Collider : Component { }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public void AddForce(Vector2 force) { }
        public void AddTorque(float torque) { }
        /// <summary>Nothing moves a body, so it is always at rest.</summary>
        public bool IsSleeping() => true;
    }

    public class Collision2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Shapes(point - Vector2.one * radius, point + Vector2.one * radius, ~0)
                .Where(s => (Clamp(point, s.min, s.max) - point).sqrMagnitude <= radius * radius).Select(s => s.collider).Distinct().ToArray();

        /// <summary>An axis-aligned box: the one angle src passes is 0.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) =>
            Shapes(point - size / 2, point + size / 2, ~0).Select(s => s.collider).Distinct().ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Linecast(origin, origin + direction.normalized * distance, layerMask);

        /// <summary>The first collider on the layers of the mask that the segment enters (one it starts inside is not entered), and where.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var hit = new RaycastHit2D();
            float first = float.MaxValue;
            foreach (var s in Shapes(Min(start, end), Max(start, end), layerMask))
            {
                float t = Enter(start, end - start, s.min, s.max);
                if (t >= 0 && t <= 1 && t < first)
                {
                    first = t;
                    hit = new RaycastHit2D { collider = s.collider, point = start + (end - start) * t };
                }
            }
            return hit;
        }

        /// <summary>The boxes (corners min and max) of the enabled colliders on the mask's layers that touch the area from min to max.</summary>
        static IEnumerable<(Collider2D collider, Vector2 min, Vector2 max)> Shapes(Vector2 min, Vector2 max, int layerMask)
        {
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || (layerMask & 1 << collider.gameObject.layer) == 0) continue;
                foreach (var (lo, hi) in Boxes(collider, min, max))
                    if (lo.x <= max.x && hi.x >= min.x && lo.y <= max.y && hi.y >= min.y)
                        yield return (collider, lo, hi);
            }
        }

        static IEnumerable<(Vector2, Vector2)> Boxes(Collider2D collider, Vector2 min, Vector2 max)
        {
            var t = collider.transform;
            Vector2 scale = t.lossyScale, center = (Vector2)t.position + Vector2.Scale(collider.offset, scale);
            if (collider is BoxCollider2D box)
            {
                var half = Vector2.Scale(box.size, scale) / 2;
                yield return (Min(center - half, center + half), Max(center - half, center + half));
            }
            else if (collider.GetComponent<Tilemap>() is Tilemap tilemap)
            {
                Vector3Int from = tilemap.WorldToCell(min), to = tilemap.WorldToCell(max);
                for (int x = Mathf.Min(from.x, to.x); x <= Mathf.Max(from.x, to.x); x++)
                    for (int y = Mathf.Min(from.y, to.y); y <= Mathf.Max(from.y, to.y); y++)
                    {
                        if (tilemap.GetTile(new Vector3Int(x, y, from.z)) == null) continue;
                        Vector2 a = tilemap.CellToWorld(new Vector3Int(x, y, from.z)), b = tilemap.CellToWorld(new Vector3Int(x + 1, y + 1, from.z));
                        yield return (Min(a, b), Max(a, b));
                    }
            }
            else
                yield return (center, center);
        }

        /// <summary>Where along start + d * t the segment enters the box, or -1 when it never does from outside.</summary>
        static float Enter(Vector2 start, Vector2 d, Vector2 min, Vector2 max)
        {
            float enter = float.MinValue, exit = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float o = i == 0 ? start.x : start.y, v = i == 0 ? d.x : d.y, lo = i == 0 ? min.x : min.y, hi = i == 0 ? max.x : max.y;
                if (v == 0)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                enter = Mathf.Max(enter, Mathf.Min((lo - o) / v, (hi - o) / v));
                exit = Mathf.Min(exit, Mathf.Max((lo - o) / v, (hi - o) / v));
            }
            return enter <= exit && enter >= 0 ? enter : -1;
        }

        /// <summary>p brought within the box from min to max, axis by axis.</summary>
        static Vector2 Clamp(Vector2 p, Vector2 min, Vector2 max) => new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
        static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }
}
