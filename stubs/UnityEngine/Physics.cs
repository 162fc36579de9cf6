// Stand-in for the game engine (UnityEngine): bodies, colliders and ray casts. No physics solver:
// a body only moves by its velocity, and collisions are delivered by the host. Not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic, useGravity = true;
        public float mass = 1, drag, angularDrag = 0.05f;

        /// <summary>A force over one fixed step: the velocity changes by force x step / mass.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => velocity += force * Host.frameTime / mass;

        /// <summary>Pushes away from the point over one fixed step, falling off to zero at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
        {
            Vector3 d = transform.position - position;
            float falloff = Mathf.Clamp01(1 - d.magnitude / radius);
            velocity += d.normalized * (force * falloff * Host.frameTime / mass);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The body this collider belongs to: on its object or an ancestor.</summary>
        internal Rigidbody Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.rigidbody) return t.rigidbody;
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public struct JointSpring
    {
        public float spring, damper;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque, motorTorque, steerAngle, radius = 0.5f, suspensionDistance = 0.3f;
        public JointSpring suspensionSpring;

        // Host-only (the stand-in's own): the wheel's spin and ground contact, which the engine's
        // physics would compute. travel is the suspension's travel, 0 (pressed in) to 1.
        public float rpm;
        public bool grounded = true;
        public float travel;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { point = transform.position - transform.up * (radius + travel * suspensionDistance) };
            return grounded;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>Built by the host, which delivers collisions with SendMessage("OnCollisionEnter", collision).</summary>
    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
        public Transform transform;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        // Host-only (the stand-in's own): a collision with the other collider at these points.
        public Collision(Collider other, Vector3 relativeVelocity, params Vector3[] points)
        {
            collider = other;
            gameObject = other.gameObject;
            transform = other.transform;
            rigidbody = other.Body();
            this.relativeVelocity = relativeVelocity;
            contacts = points.Select(p => new ContactPoint { point = p }).ToArray();
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.Body();
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) =>
            Raycast(origin, direction, out _, distance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);

        /// <summary>Nearest hit on an enabled mesh collider's triangles or box collider, within the distance and layer mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 dir = direction.normalized;
            foreach (GameObject go in Host.scene)
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.components.OfType<Collider>())
                {
                    if (!c.enabled) continue;
                    float t = c is MeshCollider mc ? HitMesh(mc, origin, dir) : c is BoxCollider bc ? HitBox(bc, origin, dir) : float.PositiveInfinity;
                    if (t <= distance && t < hit.distance) hit = new RaycastHit { distance = t, point = origin + dir * t, collider = c };
                }
            }
            return hit.collider != null;
        }

        static float HitMesh(MeshCollider c, Vector3 origin, Vector3 dir)
        {
            float best = float.PositiveInfinity;
            Mesh m = c.sharedMesh;
            if (m == null) return best;
            Matrix4x4 w = c.transform.localToWorldMatrix;
            Vector3[] v = m.verts.Select(w.MultiplyPoint).ToArray();
            int[] tri = m.tris;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                // Moller-Trumbore, both faces.
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1E-9f) continue;
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float vv = Vector3.Dot(dir, q) / det;
                if (vv < 0 || u + vv > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t >= 0 && t < best) best = t;
            }
            return best;
        }

        static float HitBox(BoxCollider c, Vector3 origin, Vector3 dir)
        {
            Matrix4x4 toLocal = c.transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint(origin), d = toLocal.MultiplyVector(dir);
            Vector3 min = c.center - c.size / 2, max = c.center + c.size / 2;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1E-12f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            // A ray that starts inside the box does not hit it, as in the engine.
            if (enter < 0 || enter > exit) return float.PositiveInfinity;
            return Vector3.Distance(origin, c.transform.TransformPoint(o + d * enter));
        }
    }
}
