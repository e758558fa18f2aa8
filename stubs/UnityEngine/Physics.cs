// Stands in for the Unity engine (4.x API): plain physics. Bodies move by their forces each step,
// with no gravity and no contact response; boxes are axis-aligned at their object's position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, inertiaTensor = Vector3.one;
        public float mass = 1, angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        Vector3 force, torque;

        public void AddForce(Vector3 f) => force += f;
        public void AddRelativeTorque(Vector3 t) => torque += transform.rotation * t;
        /// <summary>
        /// WakeUp does nothing in this stub, where Step never skips a body for sleeping; in Unity
        /// it wakes a sleeping body.
        /// </summary>
        public void WakeUp() { }
        public void Sleep() => velocity = angularVelocity = Vector3.zero;

        internal void Step(float dt)
        {
            if (constraints == RigidbodyConstraints.FreezeAll) velocity = angularVelocity = Vector3.zero;
            else
            {
                var rotation = transform.rotation;
                var local = Quaternion.Inverse(rotation) * torque;
                velocity += force / mass * dt;
                angularVelocity += rotation * new Vector3(local.x / inertiaTensor.x, local.y / inertiaTensor.y, local.z / inertiaTensor.z) * dt;
                angularVelocity *= 1 - angularDrag * dt;
                transform.position += velocity * dt;
                if (angularVelocity.sqrMagnitude > 0)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
        internal bool Overlaps(BoxCollider o) =>
            Enumerable.Range(0, 3).All(k => min[k] < o.max[k] && o.min[k] < max[k]);
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Boxes() => Host.Active.SelectMany(g => g.components.OfType<BoxCollider>()).ToList();

        /// <summary>Moves the bodies, then tells both objects of each pair of boxes that starts to
        /// overlap, where one of them has a rigidbody.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Host.Active.SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) body.Step(dt);
            var boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!a.rigidbody && !b.rigidbody || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Host.Send(a.gameObject, "OnTriggerEnter", b);
                        Host.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        var v = (a.rigidbody ? a.rigidbody.velocity : Vector3.zero) - (b.rigidbody ? b.rigidbody.velocity : Vector3.zero);
                        Host.Send(a.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = v });
                        Host.Send(b.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = -v });
                    }
                }
            touching = now;
        }

        /// <summary>The nearest box along the ray; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            direction = direction.normalized;
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var box in Boxes())
            {
                Vector3 min = box.min, max = box.max;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int k = 0; k < 3; k++)
                {
                    inside &= origin[k] > min[k] && origin[k] < max[k];
                    if (direction[k] == 0) { if (origin[k] < min[k] || origin[k] > max[k]) near = far + 1; continue; }
                    float t1 = (min[k] - origin[k]) / direction[k], t2 = (max[k] - origin[k]) / direction[k];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (!inside && near <= far && near < hitInfo.distance) hitInfo.distance = near;
            }
            return hitInfo.distance < float.PositiveInfinity;
        }
    }
}
