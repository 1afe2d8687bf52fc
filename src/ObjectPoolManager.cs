using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps each prefab to the pool that spawns it, so any caller can look up a pool by prefab.
/// </summary>
public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
    Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

    protected override void Awake()
    {
        base.Awake();

        //Get all pools and register it
        List<ObjectPool> poolList = new List<ObjectPool>(GetComponentsInChildren<ObjectPool>());
        for (int i = 0; i < poolList.Count; i++)
        {
            // With two child pools for the same prefab, the later one found replaces the earlier.
            pools[poolList[i].objectToPool] = poolList[i];
        }
    }
    public ObjectPool GetPool(GameObject pooledObject)
    {
        //Return the pool if it is already registered
        if (pools.ContainsKey(pooledObject)) return pools[pooledObject];

        //If the pool doesn't already exist, create one
        GameObject go = new GameObject(pooledObject.name + " pool");
        go.transform.SetParent(this.transform);
        ObjectPool newPool = go.AddComponent<ObjectPool>();
        newPool.objectToPool = pooledObject;
        newPool.unlimited = true;

        pools[pooledObject] = newPool;

        return newPool;
    }
}
