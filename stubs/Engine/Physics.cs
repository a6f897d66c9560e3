// Stand-in for the engine's physics, plain: a Rigidbody integrates forces, impulses, gravity and
// damping and rests on top of box colliders that are not its own; SphereCast tests enabled colliders
// in the mask; ClosestPoint and bounds. Trigger contacts are not computed: the host sends them.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_LinearDamping;
        Vector3 _velocity, _force, _impulse;

        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public float linearDamping { get => m_LinearDamping; set => m_LinearDamping = value; }
        public Vector3 linearVelocity { get => _velocity; set => _velocity = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _force += force / mass; break;
                case ForceMode.Acceleration: _force += force; break;
                case ForceMode.Impulse: _impulse += force / mass; break;
                default: _impulse += force; break;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                _force = _impulse = Vector3.zero;
                return;
            }
            _velocity += _impulse + (_force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            _force = _impulse = Vector3.zero;
            _velocity *= 1f / (1f + dt * linearDamping);
            var from = transform.position;
            var to = from + _velocity * dt;
            // Rests on the top face of a box collider it comes down onto.
            foreach (var box in Physics.Colliders().OfType<BoxCollider>())
            {
                // Only the top faces of boxes stop the body; box sides and other collider shapes
                // are passed through, where Unity resolves contacts with every non-trigger
                // collider.
                if (box.isTrigger || box.transform.IsChildOf(transform)) continue;
                var b = box.bounds;
                if (to.x < b.min.x || to.x > b.max.x || to.z < b.min.z || to.z > b.max.z) continue;
                if (from.y >= b.max.y - 0.01f && to.y < b.max.y)
                {
                    to.y = b.max.y;
                    if (_velocity.y < 0) _velocity.y = 0;
                }
            }
            transform.position = to;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Uses the axis-aligned bounds for every shape, so a sphere or rotated box gives a point
        /// on its bounding box, unlike Unity, which returns the closest point on the collider
        /// itself.
        /// </summary>
        public virtual Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
        /// <summary>Where a sphere moving along the ray first touches this collider, if it does.</summary>
        internal abstract bool SphereCast(Ray ray, float radius, float maxDistance);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        /// <summary>Axis-aligned: the rotation is not followed.</summary>
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }

        internal override bool SphereCast(Ray ray, float radius, float maxDistance)
        {
            // The box grown by the radius, hit by the ray (slab test).
            var b = bounds;
            var min = b.min - Vector3.one * radius;
            var max = b.max + Vector3.one * radius;
            float near = 0, far = maxDistance;
            for (var i = 0; i < 3; i++)
            {
                var o = ray.origin[i];
                var d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                var t1 = (min[i] - o) / d;
                var t2 = (max[i] - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                near = Mathf.Max(near, t1);
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            return near > 0;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z))));
            }
        }

        internal override bool SphereCast(Ray ray, float castRadius, float maxDistance)
        {
            var c = bounds.center;
            var r = bounds.extents.x + castRadius;
            var along = Vector3.Dot(c - ray.origin, ray.direction);
            // Clamping along to zero lets a sphere that already overlaps the collider at the ray
            // origin count as a hit, unlike Unity, whose SphereCast does not report colliders the
            // sphere overlaps at the start.
            var closest = ray.GetPoint(Mathf.Clamp(along, 0, maxDistance));
            return (closest - c).sqrMagnitude <= r * r;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0, -9.81f, 0);

        internal static System.Collections.Generic.IEnumerable<Collider> Colliders() =>
            Engine.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>()
                .Where(c => !c.destroyed && c.enabled);

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) =>
            Colliders().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.SphereCast(ray, radius, maxDistance));

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                         .OfType<Rigidbody>().ToList())
                rb.Step(dt);
        }
    }
}
