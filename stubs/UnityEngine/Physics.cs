// Stand-in for the Unity engine: bodies, box colliders and raycasts; no physics solver.
using System;

namespace UnityEngine;

public enum ForceMode { Force, Impulse }

/// <summary>Keeps what forces set; nothing integrates it, so a body moves only when code sets its transform.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float mass = 1;
    public bool isKinematic, freezeRotation;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
    public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);

    Vector3 Change(Vector3 force, ForceMode mode) => force / mass * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1);
}

/// <summary>A box along the world axes, centred at the object's position plus center.</summary>
public class Collider : Behaviour
{
    public Vector3 center, size = new(1, 1, 1);
}

public class Collision
{
    public Collision(Collider collider) => this.collider = collider;
    public Collider collider { get; }
}

public struct RaycastHit
{
    public Transform transform;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

    /// <summary>
    /// The nearest enabled collider on an active object and a layer in the mask whose box the ray
    /// enters within maxDistance. A box the ray starts in is not hit.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
    {
        hitInfo = default;
        direction = direction.normalized;
        if (direction.magnitude == 0) return false;
        float nearest = maxDistance;
        foreach (var collider in Object.FindObjectsOfType<Collider>())
        {
            if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
            var centre = collider.transform.position + collider.center;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = centre[axis] - collider.size[axis] / 2 - origin[axis], high = low + collider.size[axis];
                if (direction[axis] == 0)
                {
                    if (low > 0 || high < 0) exit = float.NegativeInfinity;
                    continue;
                }
                float a = low / direction[axis], b = high / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            if (enter > 0 && enter <= exit && enter <= nearest)
            {
                nearest = enter;
                hitInfo.transform = collider.transform;
            }
        }
        return hitInfo.transform != null;
    }
}
