// Stand-in for the engine's physics (UnityEngine): colliders as axis-aligned boxes around their shapes, ray, sphere
// and box queries over the active colliders, rigidbodies that move by their velocity under gravity and come to rest
// on solid colliders below them, and a character controller. Contacts are not simulated: the host delivers
// OnTriggerEnter/OnCollisionEnter with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
    }

    /// <summary>A shape in the world; here the box around it, in world axes.</summary>
    public class Collider : Component
    {
        [SerializeField]
        private bool m_enabled = true;
        [SerializeField]
        private bool m_isTrigger;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_isTrigger; }
            set { m_isTrigger = value; }
        }

        /// <summary>The world box around the collider: its local shape, scaled, turned and placed by its transform.</summary>
        public Bounds bounds => WorldGeometry.ToWorld(transform, LocalShape);

        /// <summary>The box around the shape in the collider's own space.</summary>
        internal virtual Bounds LocalShape => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>Counts for queries and contacts: enabled, not destroyed, on an active object.</summary>
        internal bool IsLive => !m_destroyed && m_enabled && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>Belongs to the given transform or to one of its children.</summary>
        internal bool IsUnder(Transform root)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>A unit cube in its own space; the transform's scale sizes it.</summary>
    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        [SerializeField]
        private float m_radius = 0.5f;

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        internal override Bounds LocalShape => new Bounds(Vector3.zero, Vector3.one * (2f * m_radius));
    }

    /// <summary>Upright capsule, two units high.</summary>
    public class CapsuleCollider : Collider
    {
        [SerializeField]
        private float m_radius = 0.5f;
        private const float Height = 2f;

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        internal override Bounds LocalShape => new Bounds(Vector3.zero, new Vector3(2f * m_radius, Math.Max(Height, 2f * m_radius), 2f * m_radius));
    }

    /// <summary>Takes its shape from the mesh of the MeshFilter on its object (the box around that mesh).</summary>
    public class MeshCollider : Collider
    {
        internal override Bounds LocalShape
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : base.LocalShape;
            }
        }
    }

    /// <summary>
    /// Moves its object as told. It stands on the ground: a downward move stops on the first solid collider below,
    /// and with nothing below it does not go down at all. A level move stops where it meets a solid collider.
    /// </summary>
    public class CharacterController : Collider
    {
        private const float Height = 2f;
        private const float Radius = 0.5f;
        private const float StepOffset = 0.3f;
        private const float Skin = 0.01f;
        /// <summary>The capsule's centre in the object's space (a character's pivot is usually at its feet: (0, 1, 0)).</summary>
        [SerializeField]
        private Vector3 m_center;
        private Vector3 m_velocity;

        /// <summary>The speed of the last move.</summary>
        public Vector3 velocity => m_velocity;

        internal override Bounds LocalShape => new Bounds(m_center, new Vector3(2f * Radius, Height, 2f * Radius));

        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            if (motion.y < 0f)
            {
                Bounds box = bounds;
                Vector3 foot = new Vector3(box.center.x, box.min.y, box.center.z);
                motion.y = Physics.GroundBelow(transform, foot, out float drop) ? -Math.Min(-motion.y, drop) : 0f;
            }
            Vector3 center = bounds.center;
            motion.x = Reach(center, new Vector3(motion.x, 0f, 0f)).x;
            motion.z = Reach(center + new Vector3(motion.x, 0f, 0f), new Vector3(0f, 0f, motion.z)).z;
            transform.position = transform.position + motion;
            m_velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }

        /// <summary>
        /// The part of a level move that the box (from center) makes before a solid collider other than its own
        /// stops it. The box starts a step offset above its foot, so the ground and what is no higher than a step are
        /// stepped over, and is cut by a skin across the move, so what it only grazes along its side is slid past; a
        /// box it already overlaps does not stop it either.
        /// </summary>
        private Vector3 Reach(Vector3 center, Vector3 move)
        {
            float length = move.magnitude;
            if (length == 0f)
            {
                return move;
            }
            Vector3 half = bounds.extents - new Vector3(move.x == 0f ? Skin : 0f, StepOffset / 2f + Skin, move.z == 0f ? Skin : 0f);
            center.y += StepOffset / 2f;
            foreach (Collider c in FindObjectsOfType<Collider>())
            {
                if (c.IsLive && !c.isTrigger && !c.IsUnder(transform)
                    && WorldGeometry.RayEntersBox(center, move / move.magnitude, new Bounds(c.bounds.center, c.bounds.size + half * 2f), out float t) && t < length)
                {
                    length = t;
                }
            }
            return move.normalized * length;
        }

        /// <summary>Moves at speed (per second) over the ground, falling under gravity onto what is below.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, Physics.gravity.y, speed.z) * Time.deltaTime);
            return true;
        }
    }

    /// <summary>
    /// A body moved by the physics step (each FixedUpdate, scaled time): gravity (unless its serialized m_useGravity is
    /// off), then its velocity.
    /// A body with a solid collider that moves down onto a solid collider stops on top of it, losing its speed.
    /// </summary>
    public class Rigidbody : Component
    {
        [SerializeField]
        private float m_mass = 1f;
        [SerializeField]
        private bool m_useGravity = true;
        [SerializeField]
        private bool m_isKinematic;
        [SerializeField]
        private bool m_freezeRotation;
        private Vector3 m_velocity;

        public Rigidbody()
        {
            PhysicsStepper.Ensure();
        }

        public Vector3 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        public float mass
        {
            get { return m_mass; }
            set { m_mass = Math.Max(value, 1e-7f); }
        }

        public bool isKinematic
        {
            get { return m_isKinematic; }
            set { m_isKinematic = value; }
        }

        /// <summary>Kept; bodies are not turned by the physics here anyway.</summary>
        public bool freezeRotation
        {
            get { return m_freezeRotation; }
            set { m_freezeRotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        /// <summary>Force acts over one physics step (F / mass x step); Impulse changes the velocity at once (F / mass).</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_isKinematic)
            {
                return;
            }
            float scale = mode == ForceMode.Impulse ? 1f / m_mass : Time.fixedDeltaTime / m_mass;
            m_velocity = m_velocity + force * scale;
        }

        /// <summary>
        /// Pushes the body away from the explosion, the force falling off linearly to nothing at the radius;
        /// upwardsModifier lowers the point the push comes from, which lifts the body.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 center = Center;
            float distance = (center - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = (center - (explosionPosition + Vector3.down * upwardsModifier)).normalized;
            AddForce(direction * (explosionForce * falloff), ForceMode.Force);
        }

        private Collider SolidCollider => GetComponents<Collider>().FirstOrDefault(c => c.IsLive && !c.isTrigger);

        private Vector3 Center
        {
            get
            {
                Collider solid = SolidCollider;
                return solid != null ? solid.bounds.center : transform.position;
            }
        }

        /// <summary>One physics step of dt seconds.</summary>
        internal void Step(float dt)
        {
            if (m_isKinematic || dt <= 0f)
            {
                return;
            }
            if (m_useGravity)
            {
                m_velocity = m_velocity + Physics.gravity * dt;
            }
            Vector3 motion = m_velocity * dt;
            Collider solid = SolidCollider;
            if (motion.y < 0f && solid != null)
            {
                Bounds box = solid.bounds;
                Vector3 foot = new Vector3(box.center.x, box.min.y, box.center.z);
                if (Physics.GroundBelow(transform, foot, out float drop) && drop <= -motion.y)
                {
                    motion.y = -drop;
                    m_velocity = Vector3.zero;
                }
            }
            transform.position = transform.position + motion;
        }
    }

    /// <summary>Runs the physics step of every active Rigidbody each frame. Lives on a hidden "~Physics" object.</summary>
    internal sealed class PhysicsStepper : MonoBehaviour
    {
        private static PhysicsStepper s_instance;

        internal static void Ensure()
        {
            if (s_instance == null)
            {
                var go = new GameObject("~Physics");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PhysicsStepper>();
            }
        }

        private void FixedUpdate()
        {
            foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
            {
                body.Step(Time.deltaTime);
            }
        }
    }

    public struct ContactPoint
    {
        private readonly Vector3 m_point;

        internal ContactPoint(Vector3 point)
        {
            m_point = point;
        }

        public Vector3 point => m_point;
    }

    /// <summary>What OnCollisionEnter receives; the host makes it when it delivers a contact.</summary>
    public class Collision
    {
        private readonly Collider m_collider;
        private readonly ContactPoint[] m_contacts;

        /// <summary>For the host: a contact with the other collider at point.</summary>
        public Collision(Collider collider, Vector3 point)
        {
            m_collider = collider;
            m_contacts = new[] { new ContactPoint(point) };
        }

        /// <summary>The other object.</summary>
        public GameObject gameObject => m_collider != null ? m_collider.gameObject : null;

        public ContactPoint[] contacts => m_contacts;
    }

    public struct RaycastHit
    {
        private readonly Vector3 m_point;
        private readonly Collider m_collider;
        internal readonly float m_distance;

        internal RaycastHit(Vector3 point, float distance, Collider collider)
        {
            m_point = point;
            m_distance = distance;
            m_collider = collider;
        }

        public Vector3 point => m_point;
        public Collider collider => m_collider;
    }

    /// <summary>Queries over the boxes of the active, enabled colliders (a collider's layer must be in the mask).</summary>
    public static class Physics
    {
        private const int AllLayers = ~0;
        /// <summary>Lifts the start of a ground probe, so a foot resting exactly on a surface still finds it.</summary>
        private const float Skin = 0.01f;

        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>The nearest collider the ray enters within maxDistance. A ray that starts inside a box does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = Nearest(Cast(origin, direction, maxDistance, c => Passes(c, layerMask, queryTriggerInteraction)), out bool found);
            return found;
        }

        /// <summary>Every collider the ray enters within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, c => Passes(c, layerMask, QueryTriggerInteraction.UseGlobal))
                .OrderBy(h => h.m_distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>The colliders whose box comes within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Colliders(c => Passes(c, layerMask, queryTriggerInteraction)).Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 closest = WorldGeometry.Clamp(position, b.min, b.max);
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        /// <summary>The colliders whose box overlaps the (world box around the) turned box.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Vector3 extents = WorldGeometry.TurnedExtents(orientation, halfExtents);
            Vector3 min = center - extents;
            Vector3 max = center + extents;
            return Colliders(c => Passes(c, layerMask, queryTriggerInteraction)).Where(c =>
            {
                Bounds b = c.bounds;
                return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y && b.min.z <= max.z && b.max.z >= min.z;
            }).ToArray();
        }

        /// <summary>
        /// Distance from foot down to the first solid collider below that is not part of self (all layers).
        /// False when there is nothing below.
        /// </summary>
        internal static bool GroundBelow(Transform self, Vector3 foot, out float distance)
        {
            RaycastHit hit = Nearest(Cast(foot + Vector3.up * Skin, Vector3.down, float.PositiveInfinity, c => !c.isTrigger && !c.IsUnder(self)), out bool found);
            distance = found ? Math.Max(0f, hit.m_distance - Skin) : 0f;
            return found;
        }

        private static bool Passes(Collider c, int layerMask, QueryTriggerInteraction triggers)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore);
        }

        private static IEnumerable<Collider> Colliders(Func<Collider, bool> filter)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.IsLive && filter(c));
        }

        private static RaycastHit Nearest(IEnumerable<RaycastHit> hits, out bool found)
        {
            found = false;
            RaycastHit nearest = default;
            foreach (RaycastHit h in hits)
            {
                if (!found || h.m_distance < nearest.m_distance)
                {
                    nearest = h;
                    found = true;
                }
            }
            return nearest;
        }

        private static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> filter)
        {
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
            {
                yield break;
            }
            foreach (Collider c in Colliders(filter))
            {
                if (WorldGeometry.RayEntersBox(origin, dir, c.bounds, out float t) && t <= maxDistance)
                {
                    yield return new RaycastHit(origin + dir * t, t, c);
                }
            }
        }
    }

    /// <summary>Small vector and box helpers for the physics, navigation and camera stand-ins.</summary>
    internal static class WorldGeometry
    {
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        internal static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
        {
            return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
        }

        /// <summary>Half-sizes, along the world axes, of a box with these half-sizes turned by rotation.</summary>
        internal static Vector3 TurnedExtents(Quaternion rotation, Vector3 e)
        {
            Vector3 ax = rotation * new Vector3(e.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, e.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, e.z);
            return new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        /// <summary>The world box around a local box of the transform.</summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 scale = t.lossyScale;
            Vector3 e = local.extents;
            var scaled = new Vector3(Math.Abs(e.x * scale.x), Math.Abs(e.y * scale.y), Math.Abs(e.z * scale.z));
            return new Bounds(t.TransformPoint(local.center), TurnedExtents(t.rotation, scaled) * 2f);
        }

        /// <summary>
        /// Where a ray (unit direction) enters the box: the slab test. A ray starting inside the box does not enter it;
        /// one starting on its surface enters at 0.
        /// </summary>
        internal static bool RayEntersBox(Vector3 origin, Vector3 dir, Bounds box, out float t)
        {
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector3 min = box.min;
            Vector3 max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            t = Math.Max(enter, 0f);
            return exit >= enter && exit >= 0f && enter >= -1e-5f;
        }
    }
}
