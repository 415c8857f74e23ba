// Stand-in for the Unity engine (not Unity's code): box colliders found by sphere queries, and bodies moved by
// their velocity and gravity. There are no collision events.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        /// <summary>
        /// The host's part: the box's size around the transform's position.
        /// </summary>
        [SerializeField] public Vector3 size = Vector3.one;

        public bool isTrigger { get; set; }

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class Collider2D : Behaviour { }

    public class Collision { }

    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        [SerializeField] public bool isKinematic;

        public void AddRelativeForce(Vector3 force, ForceMode mode) { velocity += transform.rotation * force; }

        internal void Step(float deltaTime)
        {
            // A kinematic body keeps no velocity: made dynamic again, it starts from rest.
            if (isKinematic)
                velocity = Vector3.zero;
            if (isKinematic || !gameObject.activeInHierarchy)
                return;
            velocity += Physics.gravity * deltaTime;
            transform.position += velocity * deltaTime;
            transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * deltaTime)) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.colliders.Where(c => c.isActiveAndEnabled && Touches(c.bounds, position, radius)).ToArray();
        }

        static bool Touches(Bounds box, Vector3 center, float radius)
        {
            var min = box.min;
            var max = box.max;
            var nearest = new Vector3(Mathf.Clamp(center.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x)),
                Mathf.Clamp(center.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y)),
                Mathf.Clamp(center.z, Mathf.Min(min.z, max.z), Mathf.Max(min.z, max.z)));
            return Vector3.Distance(nearest, center) <= radius;
        }
    }
}
