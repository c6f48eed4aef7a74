// A stand-in for the Unity engine: plain sphere physics (Collider, SphereCollider, Rigidbody, Physics queries).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true, isTrigger;

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t; t = t.parent)
            {
                if (t.gameObject.rigidbody)
                {
                    return t.gameObject.rigidbody;
                }
            }
            return null;
        }
    }

    internal virtual Vector3 WorldCenter => transform.position;
    /// <summary>
    /// In this stub, any collider that is not a SphereCollider is treated as a sphere centred on
    /// its transform, with a radius of half its largest absolute world scale. Unity gives each
    /// collider type its own shape.
    /// </summary>
    internal virtual float WorldRadius => 0.5f * MaxScale;

    internal float MaxScale
    {
        get
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}

public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;

    internal override Vector3 WorldCenter => transform.TransformPoint(center);
    internal override float WorldRadius => radius * MaxScale;
}

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

// Moves by its velocity each frame; gravity is not simulated.
public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1f;
    public bool useGravity = true, isKinematic;

    public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

    public void AddForce(Vector3 force, ForceMode mode)
    {
        float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1f;
        velocity += force * dt / (mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1f);
    }
}

public struct RaycastHit
{
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider { get; internal set; }
    /// <summary>
    /// This stub always gives the hit collider's transform. Unity gives the transform of the
    /// attached Rigidbody when there is one.
    /// </summary>
    public Transform transform => collider?.transform;
}

public static class Physics
{
    public const int DefaultRaycastLayers = -5, AllLayers = -1;

    // The layer pairs whose colliders pass through each other (the project's collision matrix).
    internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

    public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
    {
        var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
        if (ignore) ignoredLayers.Add(key);
        else ignoredLayers.Remove(key);
    }

    public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        => ignoredLayers.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));

    public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        => Cast(origin, 0f, direction, distance, layerMask).Count > 0;

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        => First(Cast(origin, 0f, direction, distance, layerMask), out hitInfo);

    public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        => First(Cast(origin, radius, direction, distance, layerMask), out hitInfo);

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        => Engine.Colliders().Where(c => InMask(c, layerMask) && Vector3.Distance(c.WorldCenter, position) <= c.WorldRadius + radius).ToArray();

    public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;

    static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

    static bool First(List<RaycastHit> hits, out RaycastHit hit)
    {
        hit = hits.FirstOrDefault();
        return hits.Count > 0;
    }

    // A sphere of radius r swept along the ray, nearest hit first; colliders it starts inside are not hit, as in Unity.
    static List<RaycastHit> Cast(Vector3 origin, float r, Vector3 direction, float distance, int mask)
    {
        Vector3 d = direction.normalized;
        List<RaycastHit> hits = new List<RaycastHit>();
        foreach (Collider c in Engine.Colliders().Where(c => InMask(c, mask)))
        {
            Vector3 cc = c.WorldCenter, oc = origin - cc;
            float cr = c.WorldRadius, b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - (cr + r) * (cr + r), t = -b - Mathf.Sqrt(b * b - q);
            if (q > 0f && b * b >= q && t >= 0f && t <= distance)
            {
                Vector3 n = (origin + d * t - cc).normalized;
                hits.Add(new RaycastHit { point = cc + n * cr, normal = n, distance = t, collider = c });
            }
        }
        return hits.OrderBy(h => h.distance).ToList();
    }
}
