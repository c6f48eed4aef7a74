using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A basic object pool, which stores and reuses prefabs.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    // What type of prefabs is contained.
    private GameObject prefab;

    // Pool holding the inactive instances.
    private Queue<GameObject> pool;
    /// <summary>
    /// Cached because Recycle parents every returned object under this transform.
    /// </summary>
    private Transform thisTransform;
    /// <summary>
    /// The prefab this pool produces.
    /// </summary>

    public GameObject Prefab { get { return prefab; } set { prefab = value; } }
    
    /// <summary>
    /// Number of instances of an object in the pool.
    /// </summary>
    
    public int Count { get { return pool.Count; } }

    /// <summary>
    /// Initialize the object pool on awake.
    /// </summary>

    public void Awake()
    {
        pool = new Queue<GameObject>();
        thisTransform = transform;
    }

    /// <summary>
    /// Retrieve a new instance from the pool.
    /// </summary>

    public GameObject Instanciate(Vector3 position, Quaternion rotation, bool start = true)
    {
        GameObject go;

        // An empty pool makes a fresh copy. Unity runs Start itself on that copy, so no message is
        // sent here.
        if (pool.Count < 1)
        {
            go = Instantiate(prefab, position, rotation) as GameObject;
        }
        else
        {
            go = pool.Dequeue();
            go.transform.parent = null;
            go.transform.position = position;
            go.transform.rotation = rotation;
            // A reused object does not get Unity's own Start again, so Start is sent by message
            // unless the caller passes false.
            go.SetActiveRecursively(true);
            if(start)
            go.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
        }
        return go;

    }

    /// <summary>
    /// Recycle an object completely removing it from the scene and sending it back to the pool.
    /// </summary>

    public void Recycle(GameObject obj)
    {

        // The queue does not check for duplicates. An object must be recycled only once per use,
        // or it could be handed out twice.
        obj.SetActiveRecursively(false);
        obj.transform.parent = thisTransform;
        pool.Enqueue(obj);

    }
}
