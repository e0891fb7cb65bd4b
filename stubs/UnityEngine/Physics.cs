// Stand-in for the Unity engine (not the engine): colliders as axis-aligned boxes, bodies that move
// by their velocity, the queries the game makes, contact messages, and a navigation agent that
// walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size / 2,
                        new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
                return b;
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        bool kinematic;
        public Vector3 velocity, angularVelocity;

        /// <summary>A kinematic body is moved by its transform alone: it keeps no velocity.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value) velocity = angularVelocity = Vector3.zero;
            }
        }

        // The mass is 1.
        static Vector3 Change(Vector3 v, ForceMode mode) =>
            mode == ForceMode.Force || mode == ForceMode.Acceleration ? v * Time.deltaTime : v;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        /// <summary>The body's, when the collider has one, as in Unity.</summary>
        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<T> Live<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>();

        static Collider[] Colliders(int layerMask) =>
            Live<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0).ToArray();

        /// <summary>
        /// Each collider counts as the world axis-aligned box around it. A rotated BoxCollider
        /// therefore overlaps more space here than in Unity, which tests its oriented shape;
        /// OverlapSphere below uses the same box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, int layerMask = AllLayers)
        {
            var box = new Bounds(center, halfExtents * 2);
            return Colliders(layerMask).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, 0, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, radius, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
            Cast(new Ray(start, end - start), 0, out _, Vector3.Distance(start, end), layerMask);

        /// <summary>The nearest collider along the ray; one that the cast starts inside is not hit, as in Unity.</summary>
        static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                if (!b.Contains(ray.origin) && b.IntersectRay(ray, out float d) && d <= best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c };
                }
            }
            return hit.collider != null;
        }

        /// <summary>Moves bodies and agents, then sends OnTriggerEnter or OnCollisionEnter to pairs that begin to touch.</summary>
        internal static void Step(float deltaTime)
        {
            // Bodies here get no gravity, never push one another apart and never turn by
            // angularVelocity. Only Enter messages are sent, never Stay or Exit. Unity applies
            // gravity by default, resolves contacts, rotates bodies and sends all of these
            // messages.
            foreach (Rigidbody body in Live<Rigidbody>().ToArray())
                if (!body.isKinematic) body.transform.position += body.velocity * deltaTime;
            foreach (NavMeshAgent agent in Live<NavMeshAgent>().ToArray())
                if (agent.enabled) agent.Move(deltaTime);

            Collider[] all = Colliders(AllLayers);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Send(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision { collider = b });
                    Send(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision { collider = a });
                }
            touching = now;
        }

        static void Send(Collider to, string message, object value)
        {
            if (!to) return;
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.running) Host.Call(b, message, value);
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity { get; private set; }
        Vector3 destination;
        bool hasDestination;

        /// <summary>
        /// The status is always PathComplete here. Move walks a straight line with no mesh,
        /// acceleration or turning, even with updateRotation on, whereas Unity plans over the baked
        /// NavMesh and turns the agent.
        /// </summary>
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public bool SetDestination(Vector3 target)
        {
            if (!enabled) return false;
            destination = target;
            hasDestination = true;
            return true;
        }

        /// <summary>Walks straight toward the destination at speed, stopping within stoppingDistance.</summary>
        internal void Move(float deltaTime)
        {
            Vector3 to = destination - transform.position;
            float left = to.magnitude - stoppingDistance;
            velocity = hasDestination && left > 0 ? to.normalized * speed : Vector3.zero;
            if (velocity != Vector3.zero) transform.position += to.normalized * Math.Min(speed * deltaTime, left);
        }
    }
}
