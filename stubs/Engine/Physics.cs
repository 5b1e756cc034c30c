// Stand-in for Unity's physics (Physics, Rigidbody, Collider, BoxCollider, SphereCollider,
// BoxCollider2D, Collision, RaycastHit) and the mouse messages (OnMouseDown, OnMouseUpAsButton):
// a plain step with gravity, forces, overlap tests on bounds, trigger and collision callbacks.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return (object)collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return (object)collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public sealed class Rigidbody : Component
    {
        private Vector3 force;
        private Vector3 torque;
        private bool sleeping;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 centerOfMass { get; set; }

        public Vector3 worldCenterOfMass
        {
            get { return transform.TransformPoint(centerOfMass); }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        public void AddForce(float x, float y, float z)
        {
            AddForce(new Vector3(x, y, z));
        }

        public void AddTorque(Vector3 t)
        {
            // Torque is divided by mass here and the body is not woken, unlike Unity, which scales
            // torque by the inertia tensor and wakes a sleeping body.
            torque += t / mass;
        }

        public void AddTorque(float x, float y, float z)
        {
            AddTorque(new Vector3(x, y, z));
        }

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping)
            {
                force = Vector3.zero;
                torque = Vector3.zero;
                return;
            }
            Vector3 a = force + (useGravity ? Physics.gravity : Vector3.zero);
            velocity = (velocity + a * dt) * Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
            if (!freezeRotation)
            {
                angularVelocity = (angularVelocity + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                float speed = angularVelocity.magnitude;
                if (speed > 1e-6f)
                {
                    transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
                }
            }
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Hits the collider's world bounds (a sphere for SphereCollider).
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            float tMin = 0f;
            float tMax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i];
                float d = ray.direction[i];
                float lo = b.min[i];
                float hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            hitInfo.distance = tMin;
            hitInfo.point = ray.GetPoint(tMin);
            // The normal is the reversed ray direction, unlike Unity, which gives the surface
            // normal of the face hit. A ray that starts inside the bounds hits at distance 0,
            // whereas Unity does not report a hit on a collider the ray starts inside.
            hitInfo.normal = -ray.direction;
            hitInfo.collider = this;
            return true;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Bounds b = bounds;
            return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f)
            {
                // A ray that starts inside the sphere takes the far intersection, whereas Unity
                // reports no hit on a collider the ray starts inside.
                t = -b + Mathf.Sqrt(disc);
            }
            if (t < 0f || t > maxDistance)
            {
                return false;
            }
            hitInfo.distance = t;
            hitInfo.point = ray.GetPoint(t);
            hitInfo.normal = (hitInfo.point - WorldCenter).normalized;
            hitInfo.collider = this;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public virtual bool OverlapPoint(Vector2 point)
        {
            // Any Collider2D other than BoxCollider2D never contains a point in this stub, so
            // picking finds only box shapes. Unity tests each 2D shape.
            return false;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x - offset.x) <= size.x / 2f && Mathf.Abs(local.y - offset.y) <= size.y / 2f;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        private static readonly HashSet<long> touching = new HashSet<long>();
        private static GameObject pressed;

        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Runtime.FindObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (Collider c in Colliders())
            {
                RaycastHit h;
                if (c.gameObject.layer != 2 && c.Raycast(ray, out h, maxDistance) && (!any || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    any = true;
                }
            }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        private static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            SphereCollider sa = a as SphereCollider;
            SphereCollider sb = b as SphereCollider;
            if ((object)sa != null && (object)sb != null)
            {
                Vector3 d = sb.WorldCenter - sa.WorldCenter;
                float r = sa.WorldRadius + sb.WorldRadius;
                normal = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
                depth = r - d.magnitude;
                return depth > 0f;
            }
            // Every pair other than two spheres is tested as axis-aligned world bounds, unlike
            // Unity, which tests the true shapes. Rotated boxes and box-sphere pairs therefore
            // overlap over a larger region than they would in Unity.
            Bounds ba = a.bounds;
            Bounds bb = b.bounds;
            normal = Vector3.up;
            depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float dist = bb.center[i] - ba.center[i];
                float pen = ba.extents[i] + bb.extents[i] - Mathf.Abs(dist);
                if (pen < 0f)
                {
                    return false;
                }
                bool flat = ba.extents[i] == 0f && bb.extents[i] == 0f;
                if (pen < depth && !flat)
                {
                    depth = pen;
                    normal = Vector3.zero;
                    Vector3 n = normal;
                    n[i] = dist >= 0f ? 1f : -1f;
                    normal = n;
                }
            }
            return true;
        }

        // One fixed step: move the bodies, then send trigger and collision messages for overlaps.
        internal static void Step(float dt)
        {
            foreach (Object o in Runtime.FindObjects(typeof(Rigidbody)))
            {
                ((Rigidbody)o).Integrate(dt);
            }
            List<Collider> cols = Colliders();
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i];
                    Collider b = cols[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    Vector3 normal;
                    float depth;
                    if (((object)ra == null && (object)rb == null) || ReferenceEquals(ra, rb) || a.destroyed || b.destroyed || !Overlap(a, b, out normal, out depth))
                    {
                        continue;
                    }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    now.Add(key);
                    bool fresh = !touching.Contains(key);
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Only enter and stay are sent for triggers; OnTriggerExit never is,
                        // unlike Unity.
                        string message = fresh ? "OnTriggerEnter" : "OnTriggerStay";
                        SendToCollider(a, ra, message, b);
                        SendToCollider(b, rb, message, a);
                        continue;
                    }
                    bool dynA = (object)ra != null && !ra.isKinematic;
                    bool dynB = (object)rb != null && !rb.isKinematic;
                    if (!dynA && !dynB)
                    {
                        continue;
                    }
                    Vector3 va = (object)ra != null ? ra.velocity : Vector3.zero;
                    Vector3 vb = (object)rb != null ? rb.velocity : Vector3.zero;
                    Separate(ra, dynA, rb, dynB, normal, depth);
                    // Only OnCollisionEnter is sent; OnCollisionStay and OnCollisionExit never
                    // are. No bounce or friction is applied, unlike Unity.
                    if (fresh)
                    {
                        Vector3 point = (a.ClosestPoint(b.bounds.center) + b.ClosestPoint(a.bounds.center)) * 0.5f;
                        Collision ca = new Collision { collider = b, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = -normal, thisCollider = a, otherCollider = b } } };
                        Collision cb = new Collision { collider = a, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = b, otherCollider = a } } };
                        SendToCollider(a, ra, "OnCollisionEnter", ca);
                        SendToCollider(b, rb, "OnCollisionEnter", cb);
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // A collider's messages go to its object and, when it is a child of a body, to the body's.
        private static void SendToCollider(Collider c, Rigidbody body, string message, object arg)
        {
            Runtime.SendMessageTo(c.gameObject, message, arg);
            if ((object)body != null && !ReferenceEquals(body.gameObject, c.gameObject) && !c.destroyed && !body.destroyed)
            {
                Runtime.SendMessageTo(body.gameObject, message, arg);
            }
        }

        // Pushes the moving bodies apart along the normal (from a to b) and stops their approach.
        private static void Separate(Rigidbody ra, bool dynA, Rigidbody rb, bool dynB, Vector3 normal, float depth)
        {
            float share = dynA && dynB ? 0.5f : 1f;
            if (dynA)
            {
                ra.transform.position -= normal * (depth * share);
                float into = Vector3.Dot(ra.velocity, normal);
                if (into > 0f)
                {
                    ra.velocity -= normal * into;
                }
            }
            if (dynB)
            {
                rb.transform.position += normal * (depth * share);
                float into = Vector3.Dot(rb.velocity, normal);
                if (into < 0f)
                {
                    rb.velocity -= normal * into;
                }
            }
        }

        // The object under a screen point through the camera: a 3D collider hit, else a 2D one.
        internal static GameObject Pick(Camera cam, Vector3 screen)
        {
            RaycastHit hit;
            if (Raycast(cam.ScreenPointToRay(screen), out hit))
            {
                return hit.collider.gameObject;
            }
            Vector3 world = cam.ScreenToWorldPoint(screen);
            foreach (Object o in Runtime.FindObjects(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.enabled && c.gameObject.layer != 2 && c.OverlapPoint(world))
                {
                    return c.gameObject;
                }
            }
            return null;
        }

        // OnMouseDown on press; OnMouseUp on release, and OnMouseUpAsButton when released over
        // the object that was pressed.
        internal static void ProcessMouse()
        {
            // Only press and release messages are sent; OnMouseEnter, OnMouseOver, OnMouseExit and
            // OnMouseDrag never are, unlike Unity.
            if (!Input.mouseDown && !Input.mouseUp)
            {
                return;
            }
            Camera cam = Camera.main;
            GameObject hit = (object)cam != null ? Pick(cam, Input.mousePosition) : null;
            if (Input.mouseDown)
            {
                pressed = hit;
                if ((object)hit != null)
                {
                    Runtime.SendMessageTo(hit, "OnMouseDown", null);
                }
            }
            if (Input.mouseUp)
            {
                GameObject was = pressed;
                pressed = null;
                if (was)
                {
                    Runtime.SendMessageTo(was, "OnMouseUp", null);
                    if (ReferenceEquals(was, hit))
                    {
                        Runtime.SendMessageTo(was, "OnMouseUpAsButton", null);
                    }
                }
            }
        }

        internal static void ResetState()
        {
            touching.Clear();
            pressed = null;
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
