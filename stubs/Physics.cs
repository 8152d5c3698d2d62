// Stand-in for the engine's physics and animator, plain: flat ground boxes, controllers that stop on
// them and on each other, rigidbody velocity, animator parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
}

public class BoxCollider : Component
{
    internal Vector3 Outside(Vector3 p)
    {
        Vector3 c = transform.position, h = transform.localScale * 0.5f;
        return new(Math.Max(Math.Abs(p.x - c.x) - h.x, 0), Math.Max(Math.Abs(p.y - c.y) - h.y, 0), Math.Max(Math.Abs(p.z - c.z) - h.z, 0));
    }
    internal float top => transform.position.y + transform.localScale.y * 0.5f;
}

public static class Physics
{
    public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
        Engine.All<BoxCollider>().Any(b => (layerMask & 1 << b.gameObject.layer) != 0 && b.Outside(position).magnitude <= radius);
}

[Flags] public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }
public class ControllerColliderHit { public GameObject gameObject; }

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
            float Apart(Vector3 p) => new Vector3(p.x - o.x, 0, p.z - o.z).magnitude;
            if (Math.Abs(to.y - o.y) >= height || Apart(to) >= radius + other.radius || Apart(to) >= Apart(from)) continue;
            // Stops all horizontal motion on contact, whereas Unity's controller slides along the
            // obstacle.
            to = new Vector3(from.x, to.y, from.z);
            collisionFlags |= CollisionFlags.Sides;
            var hit = new ControllerColliderHit { gameObject = other.gameObject };
            gameObject.comps.OfType<MonoBehaviour>().ToList().ForEach(script => Engine.Call(script, "OnControllerColliderHit", hit));
        }
        foreach (var ground in Engine.All<BoxCollider>())
            if (from.y >= ground.top && to.y < ground.top && ground.Outside(new Vector3(to.x, ground.top, to.z)).magnitude == 0)
            {
                to.y = ground.top;
                collisionFlags |= CollisionFlags.Below;
            }
        transform.position = to;
        return collisionFlags;
    }
}

public enum ForceMode { Force }

public class Rigidbody : Component
{
    public Vector3 velocity;
    /// <summary>
    /// Ignores mode and mass and adds the force straight to velocity, whereas Unity's
    /// ForceMode.Force scales by mass and time step.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public class Animator : Behaviour
{
    public Avatar avatar;
    public bool applyRootMotion;
    readonly Dictionary<string, object> parameters = new();
    public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    public void SetBool(string name, bool value) => parameters[name] = value;
}
