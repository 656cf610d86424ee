// Stand-in for the Unity engine's physics (UnityEngine): colliders as world boxes (rotation and
// scale ignored), rigidbodies with gravity and push-out from solid colliders, Linecast with layer
// masks, and OnTriggerEnter once, on both sides, when a pair with a trigger (and, as in Unity, a
// Rigidbody on one side) starts to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public float distance;
        internal Collider collider;

        /// <summary>
        /// This stub always gives the collider's own transform. Unity gives the transform of the
        /// collider's attached Rigidbody when it has one.
        /// </summary>
        public Transform transform => collider == null ? null : collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Center => transform.position;

        internal virtual Vector3 Extents => Vector3.zero;

        internal bool Live => this && enabled && gameObject.activeInHierarchy;

        internal Rigidbody Body => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => transform.position + center;

        internal override Vector3 Extents => size * 0.5f;
    }

    /// <summary>Upright (Y axis) capsule, taken as its bounding box.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 Center => transform.position + center;

        internal override Vector3 Extents => new Vector3(radius, System.Math.Max(radius, height / 2), radius);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        /// <summary>
        /// useGravity and mass are internal in this stub, so scripts can't set them. Unity's
        /// Rigidbody has both as public properties.
        /// </summary>
        internal bool useGravity = true;
        internal float mass = 1;

        /// <summary>A force over one physics step of 0.02 s.</summary>
        public void AddForce(float x, float y, float z) { velocity += new Vector3(x, y, z) * (0.02f / mass); }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        internal static void Step()
        {
            var colliders = Colliders();
            foreach (var body in Engine.objects.Select(g => g.GetComponent<Rigidbody>()).Where(b => b && !b.isKinematic && b.gameObject.activeInHierarchy).ToList())
            {
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                foreach (var own in colliders.Where(c => !c.isTrigger && c.Body == body))
                    foreach (var other in colliders.Where(c => !c.isTrigger && c.Body != body))
                        PushOut(body, own, other);
            }
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders.Where(c => c.Body != null))
                foreach (var b in colliders)
                    if (a.Body != b.Body && (a.isTrigger || b.isTrigger) && Overlap(a, b))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
            // Only the start of an overlap is reported. This stub sends no OnTriggerStay or
            // OnTriggerExit, both of which Unity also sends for trigger pairs.
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Enter(a, b);
                Enter(b, a);
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            if (!self.Live || !other.Live) return;
            Engine.SendAll(self.gameObject, "OnTriggerEnter", other);
            var body = self.Body;
            if (body != null && body.gameObject != self.gameObject) Engine.SendAll(body.gameObject, "OnTriggerEnter", other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.Center - b.Center, e = a.Extents + b.Extents;
            return System.Math.Abs(d.x) < e.x && System.Math.Abs(d.y) < e.y && System.Math.Abs(d.z) < e.z;
        }

        /// <summary>Moves the body out along the shallowest axis and stops its velocity on that axis.</summary>
        static void PushOut(Rigidbody body, Collider own, Collider other)
        {
            if (!Overlap(own, other)) return;
            Vector3 d = own.Center - other.Center, e = own.Extents + other.Extents, push = Vector3.zero, v = body.velocity;
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (e[i] - System.Math.Abs(d[i]) < e[axis] - System.Math.Abs(d[axis])) axis = i;
            push[axis] = (d[axis] >= 0 ? 1 : -1) * (e[axis] - System.Math.Abs(d[axis]));
            v[axis] = 0;
            body.transform.position += push;
            body.velocity = v;
        }

        /// <summary>
        /// The layer mask must be given here, while Unity's Linecast also has overloads that
        /// default it to all raycast layers.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);

        /// <summary>The nearest collider on the mask's layers that the segment enters (not one it starts inside).</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default;
            var dir = end - start;
            bool hit = false;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 min = c.Center - c.Extents, max = c.Center + c.Extents;
                float enter = 0, exit = 1;
                bool inside = true;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    inside &= start[i] > min[i] && start[i] < max[i];
                    if (System.Math.Abs(dir[i]) < 1e-9f)
                    {
                        if (start[i] < min[i] || start[i] > max[i]) exit = -1;
                        continue;
                    }
                    float t0 = (min[i] - start[i]) / dir[i], t1 = (max[i] - start[i]) / dir[i];
                    enter = System.Math.Max(enter, System.Math.Min(t0, t1));
                    exit = System.Math.Min(exit, System.Math.Max(t0, t1));
                }
                float distance = enter * dir.magnitude;
                if (inside || enter > exit || (hit && distance >= hitInfo.distance)) continue;
                hit = true;
                hitInfo = new RaycastHit { distance = distance, collider = c };
            }
            return hit;
        }
    }
}
