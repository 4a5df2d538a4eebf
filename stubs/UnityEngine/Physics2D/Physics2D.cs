// Stand-in for Unity's 2D physics: colliders and bodies keep plain state; there is no solver, so
// queries hit nothing and bodies stay at rest. Trigger and collision messages come from callers.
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
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => new Collider2D[0];
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) => new Collider2D[0];
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => default;
    }
}
