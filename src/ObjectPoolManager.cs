using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One ObjectPool per prefab, each on an object of its own. Pools die with their scene; a dead
/// pool is replaced by a new one on the next request.
/// </summary>
public static class ObjectPoolManager
{
    static readonly Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();
    // Every object a pool made, with its pool.
    static readonly Dictionary<GameObject, ObjectPool> madeBy = new Dictionary<GameObject, ObjectPool>();

    public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        ObjectPool pool;
        if (!pools.TryGetValue(prefab, out pool) || !pool)
        {
            pool = new GameObject(prefab.name + " pool").AddComponent<ObjectPool>();
            pool.Prefab = prefab;
            pools[prefab] = pool;
        }
        GameObject go = pool.Instanciate(position, rotation);
        madeBy[go] = pool;
        return go;
    }

    /// <summary>
    /// Objects a live pool made go back to it; anything else is destroyed.
    /// </summary>
    public static void DestroyPooled(GameObject obj)
    {
        ObjectPool pool;
        if (madeBy.TryGetValue(obj, out pool) && pool)
            pool.Recycle(obj);
        else
            Object.Destroy(obj);
    }
}
