// A stand-in for the Unity engine: rigid bodies moved by their velocity, box colliders and
// raycasts. No gravity and no contact solving: a physics engine is not rebuilt.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    public struct LayerMask
    {
        public int value;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1;
        public CollisionDetectionMode collisionDetectionMode;

        public Quaternion rotation => transform.rotation;

        public void MovePosition(Vector3 position) => transform.position = position;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force) => velocity = velocity + force * (Time.fixedDeltaTime / mass);
    }

    // A box of the object's world scale around its position, axis-aligned.
    public class Collider : Component
    {
        public bool isTrigger;

        // Distance along the ray to the box, or -1 when the ray misses it or starts inside it.
        internal float Hit(Vector3 o, Vector3 d)
        {
            Vector3 c = transform.position, s = transform.lossyScale * 0.5f;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { c.x - Math.Abs(s.x), c.y - Math.Abs(s.y), c.z - Math.Abs(s.z) },
                hi = { c.x + Math.Abs(s.x), c.y + Math.Abs(s.y), c.z + Math.Abs(s.z) };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (dd[i] == 0)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0 ? tmin : -1;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        const int IgnoreRaycast = 2;

        // The nearest active collider the ray meets within maxDistance, not on Ignore Raycast.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (GameObject g in GameObject.all)
            {
                if (!g.activeInHierarchy || g.layer == IgnoreRaycast) continue;
                foreach (Collider c in g.components.OfType<Collider>())
                {
                    float t = c.Hit(ray.origin, ray.direction);
                    if (t >= 0 && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                        hitInfo = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        // Moves every active non-kinematic body by its velocity over one step.
        public static void Simulate(float step)
        {
            foreach (GameObject g in GameObject.all)
                if (g.activeInHierarchy && g.GetComponent<Rigidbody>() is Rigidbody rb && !rb.isKinematic)
                    rb.transform.position = rb.transform.position + rb.velocity * step;
        }
    }
}
