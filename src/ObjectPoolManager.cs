using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One ObjectPool per prefab, each on an object of its own. Pools die with their scene; a dead
/// pool is replaced by a new one on the next request.
/// </summary>
public static class ObjectPoolManager
{
    static readonly Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();
    // Every object a pool made, with its pool; and those that are back in their pool.
    static readonly Dictionary<GameObject, ObjectPool> madeBy = new Dictionary<GameObject, ObjectPool>();
    static readonly HashSet<GameObject> inPool = new HashSet<GameObject>();

    public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        ObjectPool pool;
        if (!pools.TryGetValue(prefab, out pool) || !pool)
        {
            ForgetDeadPools();
            pool = new GameObject(prefab.name + " pool").AddComponent<ObjectPool>();
            pool.Prefab = prefab;
            pools[prefab] = pool;
        }
        GameObject go = pool.Instanciate(position, rotation);
        madeBy[go] = pool;
        inPool.Remove(go);
        return go;
    }

    /// <summary>
    /// Objects a live pool made go back to it (once); anything else is destroyed.
    /// </summary>
    public static void DestroyPooled(GameObject obj)
    {
        if (!obj) return;
        ObjectPool pool;
        if (madeBy.TryGetValue(obj, out pool) && pool)
        {
            if (inPool.Add(obj)) pool.Recycle(obj);
            return;
        }
        madeBy.Remove(obj);
        Object.Destroy(obj);
    }

    static void ForgetDeadPools()
    {
        List<GameObject> dead = new List<GameObject>();
        foreach (KeyValuePair<GameObject, ObjectPool> made in madeBy)
            if (!made.Value) dead.Add(made.Key);
        foreach (GameObject go in dead)
        {
            madeBy.Remove(go);
            inPool.Remove(go);
        }
    }
}
