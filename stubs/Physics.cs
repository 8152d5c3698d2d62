// Stand-in for the engine's physics and animation, plain: ground is flat boxes (a BoxCollider sized by
// its object's scale), character controllers are upright cylinders that stop on the ground and on each
// other, a rigidbody's velocity moves it each frame, and the animator only keeps its parameters.
using System;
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

    public class BoxCollider : Component
    {
        internal Vector3 center => transform.position;
        internal Vector3 half => transform.localScale * 0.5f;
    }

    public static class Physics
    {
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Engine.All<BoxCollider>().Any(b => (layerMask & 1 << b.gameObject.layer) != 0 && Distance(b, position) <= radius);

        static float Distance(BoxCollider b, Vector3 p)
        {
            float Out(float d, float h) => Math.Max(Math.Abs(d) - h, 0f);
            Vector3 c = b.center, h = b.half;
            Vector3 d = new Vector3(Out(p.x - c.x, h.x), Out(p.y - c.y, h.y), Out(p.z - c.z, h.z));
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        public GameObject gameObject { get; internal set; }
    }

    public class CharacterController : Component
    {
        public float radius = 0.5f, height = 2f;
        public CollisionFlags collisionFlags { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            collisionFlags = CollisionFlags.None;
            Vector3 from = transform.position, to = from + motion;
            foreach (var other in Engine.All<CharacterController>().Where(o => o != this))
            {
                Vector3 o = other.transform.position;
                float Apart(Vector3 p) => MathF.Sqrt((p.x - o.x) * (p.x - o.x) + (p.z - o.z) * (p.z - o.z));
                if (Math.Abs(to.y - o.y) >= height || Apart(to) >= radius + other.radius || Apart(to) >= Apart(from)) continue;
                to = new Vector3(from.x, to.y, from.z);
                collisionFlags |= CollisionFlags.Sides;
                var hit = new ControllerColliderHit { gameObject = other.gameObject };
                foreach (var script in gameObject.comps.OfType<MonoBehaviour>().ToList()) Engine.Call(script, "OnControllerColliderHit", hit);
            }
            foreach (var ground in Engine.All<BoxCollider>())
            {
                Vector3 c = ground.center, h = ground.half;
                float top = c.y + h.y;
                if (from.y >= top && to.y < top && Math.Abs(to.x - c.x) <= h.x && Math.Abs(to.z - c.z) <= h.z)
                {
                    to.y = top;
                    collisionFlags |= CollisionFlags.Below;
                }
            }
            transform.position = to;
            return collisionFlags;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force;
    }

    public class Animator : Behaviour
    {
        public Avatar avatar;
        public bool applyRootMotion;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetBool(string name, bool value) => parameters[name] = value;
    }
}
