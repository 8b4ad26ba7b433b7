// Stand-in for Unity's physics, plain: a Rigidbody integrates its velocity each fixed step
// (AddForce with its ForceMode, drag, isKinematic, position constraints); a grounded WheelCollider
// pushes its Rigidbody forward by motorTorque / radius, brakes against the motion by
// brakeTorque / radius and reports rpm from the speed. Colliders are axis-aligned boxes at their
// transforms: Raycast and BoxCastAll test them with layer masks, and each fixed step two boxes that
// start to overlap send OnTriggerEnter/Exit (one is a trigger) or OnCollisionEnter/Stay/Exit (a
// Rigidbody takes part; contacts[0].point is the middle of the overlap). No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's physics. Physics.Step runs each fixed step in a fixed order: every
    /// enabled WheelCollider on an active object pushes or brakes its Rigidbody, then each live
    /// body integrates its velocity, and then Contacts tests pairs of overlapping boxes. Contacts
    /// compares this step's overlapping pairs with the set kept from the previous step to choose
    /// between Enter, Stay and Exit messages. Raycast and BoxCastAll share one slab test against
    /// the same list of enabled box colliders.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        /// <summary>Unity's built-in layers keep their numbers; the project's own layers get the next free number on first use.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            // Here a name that is not yet known is added as a new layer while space is left,
            // whereas Unity's NameToLayer returns -1 for any name not defined in the project's
            // layer settings.
            if (string.IsNullOrEmpty(layerName) || names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 force, acceleration;
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: acceleration += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = acceleration = Vector3.zero; return; }
            // No gravity is applied here; a Unity Rigidbody with useGravity on, which is the
            // default, also accelerates by Physics.gravity every step.
            Vector3 v = velocity + (force / mass + acceleration) * dt;
            force = acceleration = Vector3.zero;
            v *= Mathf.Max(0, 1 - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            velocity = v;
            transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Only BoxCollider reports IsBox, so colliders of other shapes are left out of raycasts,
        /// box casts and contact messages here, while Unity tests them against their own shapes.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool IsBox => false;

        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return new Bounds(transform.TransformPoint(center), Physics.RotatedExtents(transform.rotation, s) * 2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => BoxBounds(center, size);
        internal override bool IsBox => true;
    }


    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; internal set; }

        /// <summary>A wheel on a body stands on the (implicit) road.</summary>
        public bool isGrounded => enabled && gameObject.activeInHierarchy && attachedRigidbody != null;

        Vector3 Forward => (transform.rotation * Quaternion.Euler(0, steerAngle, 0)) * Vector3.forward;

        internal void Drive(Rigidbody body, float dt)
        {
            // Unity counts a wheel as grounded only when its suspension ray hits a collider,
            // whereas here any enabled wheel on an active body drives, with no suspension travel
            // or tyre friction.
            if (!isGrounded || body.isKinematic) { rpm = 0; return; }
            Vector3 fwd = Forward;
            if (radius > 0) body.AddForce(fwd * (motorTorque / radius));
            float along = Vector3.Dot(body.velocity, fwd);
            if (brakeTorque > 0 && radius > 0 && along != 0)
            {
                float dv = Mathf.Min(brakeTorque / radius / body.mass * dt, Mathf.Abs(along));
                body.velocity -= fwd * (Mathf.Sign(along) * dv);
            }
            rpm = radius > 0 ? along / (2 * Mathf.PI * radius) * 60 : 0;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static Vector3 RotatedExtents(Quaternion q, Vector3 e)
        {
            Vector3 x = q * new Vector3(e.x, 0, 0), y = q * new Vector3(0, e.y, 0), z = q * new Vector3(0, 0, e.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        static List<Collider> Colliders() => Runtime.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && c.IsBox).ToList();

        static IEnumerable<Collider> Queryable(int layerMask) => Colliders()
            .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

        /// <summary>Distance along the ray at which it enters the box, or -1.</summary>
        static float RayBox(Vector3 o, Vector3 d, Bounds b, float max)
        {
            float tmin = 0, tmax = max;
            for (int i = 0; i < 3; i++)
            {
                float lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) return -1; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 halfExtents, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            foreach (Collider c in Queryable(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += halfExtents;
                float t = RayBox(origin, d, b, maxDistance);
                if (t < 0) continue;
                // The normal here is always the reverse of the cast direction, not the surface
                // normal of the face that was hit as in Unity.
                hits.Add(new RaycastHit { collider = c, distance = t, point = t == 0 && halfExtents != Vector3.zero ? Vector3.zero : origin + d * t, normal = -d });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // A ray that starts inside a box hits it at distance 0 here, because RayBox starts at
            // tmin 0; Unity's Raycast does not detect colliders that contain its origin.
            var hits = Cast(origin, Vector3.zero, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        /// <summary>The box swept along the direction; boxes overlapping it at the start are hit at distance 0.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(center, RotatedExtents(orientation, halfExtents), direction, maxDistance, layerMask).ToArray();

        /// <summary>One fixed step: wheels push, bodies move, then overlap messages.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = Runtime.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList();
            foreach (GameObject g in Runtime.LiveObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (WheelCollider w in g.GetComponents<WheelCollider>())
                {
                    Rigidbody body = w.attachedRigidbody;
                    if (body != null && w.enabled) w.Drive(body, dt);
                }
            foreach (Rigidbody b in bodies) if (!b.destroyed) b.Integrate(dt);
            Contacts();
        }

        static void Contacts()
        {
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    bool entered = !touching.Contains((a, b));
                    if (trigger)
                    {
                        // No OnTriggerStay is sent here, while Unity sends it every fixed step for
                        // as long as a trigger pair keeps overlapping.
                        if (entered) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    }
                    else
                    {
                        string msg = entered ? "OnCollisionEnter" : "OnCollisionStay";
                        Send(a, msg, MakeCollision(a, b));
                        Send(b, msg, MakeCollision(b, a));
                    }
                }
            foreach (var (a, b) in touching)
            {
                if (now.Contains((a, b))) continue;
                if (!Object.IsAlive(a) || !Object.IsAlive(b)) continue;
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
                else { Send(a, "OnCollisionExit", MakeCollision(a, b)); Send(b, "OnCollisionExit", MakeCollision(b, a)); }
            }
            touching.Clear();
            foreach (var p in now) touching.Add(p);
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Bounds x = self.bounds, y = other.bounds;
            Vector3 mid = (Vector3.Max(x.min, y.min) + Vector3.Min(x.max, y.max)) * 0.5f;
            Vector3 v1 = self.attachedRigidbody?.velocity ?? Vector3.zero, v2 = other.attachedRigidbody?.velocity ?? Vector3.zero;
            return new Collision
            {
                collider = other,
                relativeVelocity = v2 - v1,
                contacts = new[] { new ContactPoint { point = mid, normal = (x.center - y.center).normalized, thisCollider = self, otherCollider = other } }
            };
        }

        /// <summary>Messages go to the collider's object and to its body's object.</summary>
        static void Send(Collider c, string message, object arg)
        {
            if (!Object.IsAlive(c)) return;
            var targets = new List<GameObject> { c.gameObject };
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
                foreach (Component comp in g.components.ToList())
                    if (comp is MonoBehaviour mb && mb.awoken && g.activeInHierarchy && Lifecycle.Has(mb, message))
                        Lifecycle.Call(mb, message, arg);
        }
    }
}
