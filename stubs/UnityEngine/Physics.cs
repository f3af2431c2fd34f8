// Stand-in for Unity's 3D physics, plain and discrete, not a physics engine: spheres and world-aligned
// boxes (rotation ignored), bodies moved by velocity once a frame, trigger enter/stay/exit, solid contact
// that puts the body back and takes away the velocity into the other, casts, overlaps, ignored pairs and
// layer names from ProjectSettings/TagManager.asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

    /// <summary>
    /// Bounciness, friction and their combine modes are never read by Step, so contact always stops
    /// the velocity into the surface, unlike Unity.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public PhysicMaterialCombine bounceCombine, frictionCombine;
        public float bounciness, dynamicFriction, staticFriction;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        /// <summary>
        /// Only FreezeAll is honoured, and collisionDetectionMode is ignored, so fast bodies can
        /// pass through thin colliders in one step.
        /// </summary>
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        internal Vector3 Center(Vector3 offset) { return transform.position + Vector3.Scale(offset, transform.lossyScale); }

        /// <summary>The point of this shape nearest to p (p itself when inside).</summary>
        internal abstract Vector3 Closest(Vector3 p);

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return Center(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = WorldCenter, to = p - c;
            return to.magnitude <= WorldRadius ? p : c + to.normalized * WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter { get { return Center(center); } }

        internal Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = WorldCenter, h = Half;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public struct LayerMask
    {
        static string[] names;

        /// <summary>Unity's built-in layers and the project's own, read from TagManager.asset beside the assemblies.</summary>
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                var list = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
                string file = Path.Combine(AppContext.BaseDirectory, "TagManager.asset");
                if (File.Exists(file))
                {
                    bool inLayers = false;
                    int index = 0;
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.Trim() == "layers:")
                            inLayers = true;
                        else if (inLayers && line.TrimStart().StartsWith("-"))
                        {
                            string n = line.TrimStart().Substring(1).Trim();
                            while (list.Count <= index)
                                list.Add("");
                            if (n.Length > 0)
                                list[index] = n;
                            index++;
                        }
                        else if (inLayers)
                            inLayers = false;
                    }
                }
                names = list.ToArray();
            }
            return layerName.Length == 0 ? -1 : Array.IndexOf(names, layerName);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, (Collider, Collider, bool)> touching = new Dictionary<long, (Collider, Collider, bool)>();

        static long Key(Collider a, Collider b) { return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id; }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
                ignored.Add(Key(collider1, collider2));
            else
                ignored.Remove(Key(collider1, collider2));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Component c in Frame.components)
                if (c is Collider col && col.Live)
                    list.Add(col);
            return list;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s)
                return (s.WorldCenter - b.Closest(s.WorldCenter)).magnitude < s.WorldRadius;
            if (b is SphereCollider)
                return Overlap(b, a);
            BoxCollider x = (BoxCollider)a, y = (BoxCollider)b;
            Vector3 d = x.WorldCenter - y.WorldCenter, h = x.Half + y.Half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        /// <summary>The contact normal pointing from the other shape toward the mover, and the contact point.</summary>
        static (Vector3, Vector3) Contact(Collider mover, Collider other)
        {
            Vector3 p = mover is SphereCollider s ? s.WorldCenter : ((BoxCollider)mover).WorldCenter;
            Vector3 q = other.Closest(p), n = p - q;
            if (n.magnitude > 1e-5f)
                return (n.normalized, q);
            if (other is BoxCollider box)
            {
                Vector3 c = box.WorldCenter, h = box.Half, d = p - c;
                float px = h.x - Math.Abs(d.x), py = h.y - Math.Abs(d.y);
                n = px < py ? new Vector3(Math.Sign(d.x) >= 0 ? 1 : -1, 0, 0) : new Vector3(0, Math.Sign(d.y) >= 0 ? 1 : -1, 0);
                return (n, p);
            }
            n = (p - ((SphereCollider)other).WorldCenter).normalized;
            return (n.magnitude > 0 ? n : new Vector3(0, 1, 0), p);
        }

        /// <summary>One step, before Update: moves the bodies, then sends the trigger and collision messages.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            var moved = new List<(Rigidbody, Vector3)>();
            foreach (Component c in Frame.components.ToArray())
                if (c is Rigidbody body && !body.destroyed && body.gameObject.activeInHierarchy && !body.isKinematic && body.constraints != RigidbodyConstraints.FreezeAll)
                {
                    if (body.useGravity)
                        body.velocity += gravity * dt;
                    moved.Add((body, body.transform.position));
                    body.transform.position += body.velocity * dt;
                }
            List<Collider> colliders = Colliders();
            var now = new Dictionary<long, (Collider, Collider, bool)>();
            // Only bodies that moved this step are tested, so a kinematic body entering a trigger
            // sends nothing here, while Unity sends trigger messages for it.
            foreach ((Rigidbody body, Vector3 before) in moved)
            {
                // Only the body's first collider on its own object counts, while Unity uses all of
                // a rigidbody's colliders, children included.
                Collider mine = body.GetComponent<Collider>();
                if (mine == null || !mine.Live || body.destroyed)
                    continue;
                foreach (Collider other in colliders)
                {
                    long key = Key(mine, other);
                    if (other.gameObject == mine.gameObject || !other.Live || !mine.Live || ignored.Contains(key) || now.ContainsKey(key) || !Overlap(mine, other))
                        continue;
                    bool trigger = mine.isTrigger || other.isTrigger;
                    bool was = touching.ContainsKey(key);
                    now[key] = (mine, other, trigger);
                    if (trigger)
                    {
                        string message = was ? "OnTriggerStay" : "OnTriggerEnter";
                        Frame.SendToObject(mine.gameObject, message, other);
                        Frame.SendToObject(other.gameObject, message, mine);
                        continue;
                    }
                    (Vector3 normal, Vector3 point) = Contact(mine, other);
                    body.transform.position = before;
                    float into = Vector3.Dot(body.velocity, normal);
                    if (into < 0)
                        body.velocity -= normal * into;
                    // Only OnCollisionEnter is sent; unlike Unity, this stub never sends
                    // OnCollisionStay or OnCollisionExit.
                    if (!was)
                    {
                        var contacts = new[] { new ContactPoint { point = point } };
                        Frame.SendToObject(mine.gameObject, "OnCollisionEnter", new Collision { collider = other, contacts = contacts });
                        Frame.SendToObject(other.gameObject, "OnCollisionEnter", new Collision { collider = mine, contacts = contacts });
                    }
                }
            }
            foreach (var pair in touching)
            {
                (Collider a, Collider b, bool trigger) = pair.Value;
                if (trigger && !now.ContainsKey(pair.Key) && a.Live && b.Live)
                {
                    Frame.SendToObject(a.gameObject, "OnTriggerExit", b);
                    Frame.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
            }
            touching = now;
        }

        /// <summary>The first solid collider in the layer mask met by a sphere moving from origin along direction.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return false;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                // Triggers are always skipped, while Unity's casts hit triggers by default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float t;
                Vector3 normal;
                if (c is SphereCollider s)
                {
                    Vector3 oc = origin - s.WorldCenter;
                    float r = s.WorldRadius + radius, b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                    if (disc < 0 || oc.sqrMagnitude <= r * r)
                        continue;
                    t = -b - (float)Math.Sqrt(disc);
                    normal = (origin + d * t - s.WorldCenter).normalized;
                }
                else if (!SlabCast((BoxCollider)c, origin, d, radius, out t, out normal))
                    continue;
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, normal = normal, distance = t, point = origin + d * t - normal * radius };
                }
            }
            return best < float.MaxValue;
        }

        static bool SlabCast(BoxCollider box, Vector3 o, Vector3 d, float radius, out float enter, out Vector3 normal)
        {
            Vector3 c = box.WorldCenter, h = box.Half;
            // The box is grown by the radius on every side, so its corners stay square and a
            // sphere near an edge hits earlier than Unity's rounded sweep.
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, lo = { c.x - h.x - radius, c.y - h.y - radius, c.z - h.z - radius }, hi = { c.x + h.x + radius, c.y + h.y + radius, c.z + h.z + radius };
            enter = float.MinValue;
            float exit = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-6f)
                {
                    if (origin[i] <= lo[i] || origin[i] >= hi[i])
                    {
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    axis = i;
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            var n = new float[3];
            if (axis >= 0)
                n[axis] = dir[axis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return axis >= 0 && enter >= 0 && enter <= exit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(origin, 0, direction, out hitInfo, maxDistance, ~(1 << 2));
        }

        /// <summary>Every collider, triggers too, that overlaps the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => (position - c.Closest(position)).magnitude < radius).ToArray();
        }
    }
}
