// Stand-in for the Unity engine's physics: a plain kinematic car model on flat ground. Wheel torque
// drives a body along its forward, brake torque slows it, steered wheels turn it; upright box
// colliders block it (OnCollisionEnter) or, as triggers, report it (OnTriggerEnter); raycasts hit
// the nearest solid box. Bodies are tested against colliders of objects without a Rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public Vector3 centerOfMass;
        internal List<BoxCollider> contacts = new List<BoxCollider>(), triggers = new List<BoxCollider>();
    }

    public class WheelCollider : Component
    {
        public float motorTorque, steerAngle, brakeTorque;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        const float DRAG = 1.5f, WHEELBASE = 2f, MAX_STEER = 60f;
        static List<BoxCollider> colliders = new List<BoxCollider>();

        // Cars carry a Rigidbody, and bodies never meet bodies here, so the layers need no table.
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            float best = float.MaxValue;
            Vector3 dir = direction.normalized;
            // Unity's raycasts hit trigger colliders by default (Physics.queriesHitTriggers is
            // true). This stub skips every trigger, so only solid boxes can be hit.
            foreach (var box in colliders.Where(c => !c.isTrigger))
            {
                float t = RayHit(box, origin, dir);
                if (t >= 0 && t <= maxDistance && t < best)
                    best = t;
            }
            // On a miss, the point is origin plus dir times float.MaxValue rather than Unity's
            // default hit, and the method returns false.
            hitInfo = new RaycastHit { point = origin + dir * best };
            return best < float.MaxValue;
        }

        // Distance along the ray to the box, or -1 when it misses or the box holds the origin.
        static float RayHit(BoxCollider box, Vector3 origin, Vector3 dir)
        {
            var inv = Quaternion.Inverse(box.transform.rotation);
            Vector3 o = inv * (origin - Center(box)), d = inv * dir, h = box.size / 2;
            float near = float.MinValue, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-6f)
                {
                    if (MathF.Abs(os[i]) > hs[i]) return -1;
                    continue;
                }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = MathF.Max(near, MathF.Min(a, b));
                far = MathF.Min(far, MathF.Max(a, b));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        static Vector3 Center(BoxCollider box) => box.transform.position + box.transform.rotation * box.center;

        // Upright boxes: their footprints are tested with separating axes, their heights as spans.
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = Center(b) - Center(a);
            if (MathF.Abs(d.y) > (a.size.y + b.size.y) / 2) return false;
            Vector3[] axes = { Flat(a.transform.right), Flat(a.transform.forward), Flat(b.transform.right), Flat(b.transform.forward) };
            foreach (var axis in axes)
                if (MathF.Abs(Vector3.Dot(d, axis)) > Reach(a, axis) + Reach(b, axis))
                    return false;
            return true;
        }

        static float Reach(BoxCollider box, Vector3 axis) =>
            box.size.x / 2 * MathF.Abs(Vector3.Dot(Flat(box.transform.right), axis)) + box.size.z / 2 * MathF.Abs(Vector3.Dot(Flat(box.transform.forward), axis));

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z).normalized;

        internal static void Refresh() =>
            colliders = Engine.Scene.SelectMany(g => g.components.OfType<BoxCollider>()).ToList();

        internal static void Step(float dt)
        {
            var statics = colliders.Where(c => c.transform.root.GetComponent<Rigidbody>() == null).ToList();
            foreach (var body in Engine.Scene.Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic))
                Move(body, statics, dt);
        }

        static void Move(Rigidbody body, List<BoxCollider> statics, float dt)
        {
            var t = body.transform;
            var wheels = body.GetComponentsInChildren<WheelCollider>();
            var steered = wheels.Where(w => w.steerAngle != 0).ToList();
            float steer = steered.Count == 0 ? 0 : Math.Clamp(steered.Average(w => w.steerAngle), -MAX_STEER, MAX_STEER);
            Vector3 forward = Flat(t.forward);
            float speed = Vector3.Dot(body.velocity, forward);
            speed += (wheels.Sum(w => w.motorTorque) - speed * DRAG) * dt;
            float brake = wheels.Sum(w => w.brakeTorque) * dt;
            speed = MathF.Abs(speed) <= brake ? 0 : speed - MathF.Sign(speed) * brake;
            float heading = MathF.Atan2(forward.x, forward.z) * 180f / MathF.PI
                + speed * MathF.Tan(steer * MathF.PI / 180f) / WHEELBASE * 180f / MathF.PI * dt;

            Vector3 oldPos = t.position;
            Quaternion oldRot = t.rotation;
            t.rotation = Quaternion.Euler(0, heading, 0);
            t.position = oldPos + t.forward * speed * dt;
            body.velocity = t.forward * speed;

            var own = body.GetComponentsInChildren<BoxCollider>().Where(c => !c.isTrigger).ToList();
            var hits = statics.Where(s => !s.isTrigger && own.Any(o => Overlap(o, s))).ToList();
            if (hits.Count > 0)
            {
                t.position = oldPos;
                t.rotation = oldRot;
                body.velocity = Vector3.zero;
            }
            // Unity sends OnCollisionEnter to the scripts on both objects. This stub sends it only
            // to the moving body's scripts, and the wall's scripts get nothing.
            foreach (var wall in hits.Except(body.contacts))
                foreach (var b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, "OnCollisionEnter", new Collision { gameObject = wall.gameObject });
            body.contacts = hits;

            var zones = statics.Where(s => s.isTrigger && own.Any(o => Overlap(o, s))).ToList();
            // Unity sends OnTriggerEnter to both the trigger and the entering object. This stub
            // sends it only to the zone's scripts, always passing the body's first solid box.
            foreach (var zone in zones.Except(body.triggers))
                foreach (var b in zone.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, "OnTriggerEnter", own[0]);
            body.triggers = zones;
        }
    }
}
