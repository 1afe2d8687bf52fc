/*
 * Recycles copies of one prefab: Awake prebuilds spawnAmount inactive copies, and each Spawn
 * variant takes the first copy not active in the hierarchy, places it, activates it and raises
 * OnObjectSpawned. When no copy is free, GetPooledObject grows the list only if unlimited is set
 * and otherwise returns null, which every Spawn passes on. A copy goes back to the pool by being
 * deactivated, either by its user or through the two disable methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;

public class ObjectPool : MonoBehaviour
{
    [Header("Settings")]
    [Tooltip("The object to spawn")]
    public GameObject objectToPool;
    [Tooltip("The amount of object to load at start")]
    public int spawnAmount;
    [Tooltip("Spawn objects as child of this object")]
    public bool spawnAsChildren;
    [Tooltip("If enabled the amount of object will increase unlimited")]
    public bool unlimited;

    public List<GameObject> objectPool;
    public event EventHandler OnObjectSpawned;
    public class ObjectPoolEventArgs: EventArgs
    {
        public GameObject spawnedObject;
        public List<GameObject> pool;
    }
    /// <summary>
    /// One args object reused for every spawn; its pool field points at the live list, so it
    /// reflects later growth.
    /// </summary>
    ObjectPoolEventArgs eventArgs = new ObjectPoolEventArgs();
    public delegate void EventHandler(object sender, ObjectPoolEventArgs args);

    void Awake()
    {
        Initialize();
        eventArgs.pool = this.objectPool;
    }

    public GameObject Spawn()
    {
        GameObject obj = GetPooledObject();
        if (obj == null) return null;

        // Placed before activation so the object's own OnEnable already sees the new pose.
        obj.transform.position = transform.position;
        obj.transform.rotation = transform.rotation;
        obj.SetActive(true);

        eventArgs.spawnedObject = obj;
        OnObjectSpawned?.Invoke(this, eventArgs);

        return obj;
    }
    public GameObject Spawn(Vector3 position)
    {
        GameObject obj = GetPooledObject();
        if (obj == null) return null;

        obj.transform.position = position;
        obj.SetActive(true);

        eventArgs.spawnedObject = obj;
        OnObjectSpawned?.Invoke(this, eventArgs);

        return obj;
    }
    public GameObject Spawn(Vector3 position, Quaternion rotation)
    {
        GameObject obj = GetPooledObject();
        if (obj == null) return null;

        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);

        eventArgs.spawnedObject = obj;
        OnObjectSpawned?.Invoke(this, eventArgs);

        return obj;
    }
    public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent, bool worldPositionStay)
    {
        GameObject obj = GetPooledObject();
        if (obj == null) return null;

        obj.transform.position = position;
        obj.transform.rotation = rotation;

        // True keeps the pose set above in world space; false keeps the current local values under
        // the new parent, so the world pose moves with it.
        obj.transform.SetParent(parent, worldPositionStay);
        obj.SetActive(true);
        eventArgs.spawnedObject = obj;
        OnObjectSpawned?.Invoke(this, eventArgs);

        return obj;
    }
    public GameObject ProjectedSpawn(Vector3 position, Vector3 normal, Transform parent, float projectionRadius)
    {
        GameObject obj = GetPooledObject();
        if (obj == null) return null;

        Debug.DrawRay(position, normal, Color.yellow, 10);
        obj.transform.position = position;
        // Turns the object so its up axis points along the surface normal; the event below is
        // raised while the object is still inactive.
        obj.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
        obj.transform.SetParent(parent);

        eventArgs.spawnedObject = obj;
        OnObjectSpawned?.Invoke(this, eventArgs);

        obj.SetActive(true);

        return obj;
    }
    public void DisableAllActiveObjects()
    {
        for (int i = 0; i < this.objectPool.Count; i++)
        {
            if (this.objectPool[i].activeInHierarchy)
            {
                this.objectPool[i].SetActive(false);
            }
        }
    }
    public GameObject GetPooledObject()
    {
        if (!objectPool.IsNullOrEmpty())
        {
            for (int i = 0; i < objectPool.Count; i++)
            {
                // Free means not active in the hierarchy, which also holds for a copy whose parent
                // is inactive.
                if (!objectPool[i].activeInHierarchy)
                {
                    return objectPool[i];
                }
            }
        }

        if (unlimited)
        {
            // Grown copies are returned inactive; a direct caller that does not activate it gets
            // the same copy again on the next call.
            GameObject obj = Instantiate(objectToPool);
            obj.SetActive(false);
            objectPool.Add(obj);
            if (spawnAsChildren)
            {
                obj.transform.SetParent(this.transform);
            }
            return obj;
        }
        else
        {
            Debug.Log("No pooled object available!");
        }
        return null;
    }
    public void DisableAllObjects()
    {
        // Unlike DisableAllActiveObjects this also deactivates copies that were only hidden by an
        // inactive parent.
        for (int i = 0; i < objectPool.Count; i++)
        {
            objectPool[i].SetActive(false);
        }
    }
    void Initialize()
    {
        objectPool = new List<GameObject>();
        for (int i = 0; i < spawnAmount; i++)
        {
            // Prewarmed copies start inactive, as grown ones do, so they are free to spawn.
            GameObject obj = Instantiate(objectToPool);
            obj.SetActive(false);
            objectPool.Add(obj);
            if (spawnAsChildren)
            {
                obj.transform.SetParent(this.transform);
            }
        }
    }
}
