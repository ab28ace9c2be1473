// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: the orthographic Camera (one world unit per screen pixel), Physics.Raycast onto the
// ground plane, box Colliders, Rigidbody and the trigger enter/exit tracking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(w.x - c.x + Screen.width / 2f, w.y - c.y + Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public static class Physics
    {
        /// <summary>Always hits the ground plane (z = 0) under the ray's origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // The ray's direction and every Collider are ignored, so a miss never happens, while
            // Unity tests the ray against colliders and returns false when nothing is hit.
            hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, ray.origin.y, 0) };
            return true;
        }
    }

    /// <summary>A box around its object.</summary>
    public sealed class Collider : Component
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.position + center, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            size = ((Collider)src).size;
            center = ((Collider)src).center;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePosition = 14,
        FreezeRotation = 112,
    }

    public sealed class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
        internal override void CopyFrom(Component src, Func<Object, Object> remap) => constraints = ((Rigidbody)src).constraints;
    }

    /// <summary>Overlap pairs between a Rigidbody object's collider and the other colliders, in x and y.</summary>
    static class Triggers
    {
        internal static List<(Collider, Collider)> pairs = new List<(Collider, Collider)>();

        internal static void Check()
        {
            var live = EngineLoop.components.OfType<Collider>().Where(c => !c.destroyed && c.gameObject.IsLive).ToArray();
            var now = new List<(Collider, Collider)>();
            var seen = new HashSet<(Collider, Collider)>();
            foreach (var body in live)
            {
                if (body.GetComponent<Rigidbody>() is null) continue;
                var b = body.bounds;
                foreach (var other in live)
                {
                    if (other.gameObject == body.gameObject) continue;
                    var o = other.bounds;
                    // No isTrigger flag is checked, so any x/y overlap between a Rigidbody
                    // object's collider and another collider sends OnTriggerEnter and
                    // OnTriggerExit, while Unity sends them only when at least one of the two
                    // colliders is a trigger.
                    if (b.min.x < o.max.x && o.min.x < b.max.x && b.min.y < o.max.y && o.min.y < b.max.y)
                    {
                        var key = body.seq < other.seq ? (body, other) : (other, body);
                        if (seen.Add(key)) now.Add(key);
                    }
                }
            }
            var old = pairs;
            pairs = now;
            var oldSet = new HashSet<(Collider, Collider)>(old);
            foreach (var p in old) if (!seen.Contains(p)) Send(p, "OnTriggerExit");
            foreach (var p in now) if (!oldSet.Contains(p)) Send(p, "OnTriggerEnter");
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        static void Deliver(Collider to, Collider other, string message)
        {
            if (to.destroyed || !to.gameObject.IsLive) return;
            foreach (var mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) EngineLoop.Send(mb, message, other);
        }
    }
}
