/*
 * Holds one spawn configuration and hands it to ObjectSpawnerManager, which does the instantiating
 * or pooling, picks a random spawn point for each spawn and raises the spawned event. Spawn is the
 * entry point. It returns at once when no prefab is set, then routes to the pooled or plain path.
 * Each path then picks the delayed or immediate manager call based on spawnDelay. The wait object
 * and the pool are created on first use and kept for later calls.
 */
using System;
using UnityEngine;
using Sirenix.Serialization;

namespace MS.SpawnSystem
{
    [Serializable]
    public class ObjectSpawner
    {
        [Tooltip("The game ovbject to spawn, if left null nothing will be spawned")]
        public GameObject gameObject;
        [Tooltip("The object spawning will repeat this amount of times")]
        public int spawnAmount = 1;
        [Tooltip("Pool this object (recommended if this object will be spawned often during gameplay)")]
        public bool poolObject;
        [Tooltip("The object will be spawned after this delay time")]
        public float spawnDelay;
        [Tooltip("The object spawned will be a children of the spawn point")]
        public bool attachToSpawnPoint;
        [Tooltip("The object spawned will keep it's original position relative to it's new parent")]
        public bool keepWorldPosition;
        [Tooltip("The object will be spawned in one point randomly")]
        public Transform[] spawnPoints;


        /// <summary>
        /// Built on the first delayed spawn and reused, so its length stays at the spawnDelay seen
        /// then, even if spawnDelay changes later.
        /// </summary>
        WaitForSeconds wait_delay;
        /// <summary>
        /// Looked up once, for the prefab held at the first pooled spawn; if gameObject is changed
        /// later, spawns still come from this pool.
        /// </summary>
        ObjectPool objectPool;
        public void Spawn() {
            if (gameObject == null)
            {
                return;
            }
            
            if (poolObject)
            {
                SpawnPooledObject();
                return;
            }

            SpawnObject();
        }

        void SpawnObject()
        {
            // A delay of 0 or less spawns at once. A spawnAmount of 0 or less spawns nothing on
            // either path, because the manager's loops never run.
            if (spawnDelay > 0)
            {
                if (wait_delay == null)
                {
                    wait_delay = new WaitForSeconds(spawnDelay);
                }
                ObjectSpawnerManager.Instance.SpawnObjectDelayed(wait_delay, spawnAmount,gameObject, spawnPoints, attachToSpawnPoint, keepWorldPosition);
                return;
            }
            ObjectSpawnerManager.Instance.SpawnObject(gameObject,spawnAmount, spawnPoints, attachToSpawnPoint, keepWorldPosition);
        }

        void SpawnPooledObject()
        {
            if (objectPool == null)
            {
                objectPool = ObjectPoolManager.Instance.GetPool(gameObject);
            }

            if (spawnDelay > 0)
            {
                if (wait_delay == null)
                {
                    wait_delay = new WaitForSeconds(spawnDelay);
                }
                ObjectSpawnerManager.Instance.SpawnPooledObjectDelayed(wait_delay, spawnAmount,objectPool, spawnPoints, attachToSpawnPoint, keepWorldPosition);
                return;
            }
            ObjectSpawnerManager.Instance.SpawnPooledObject(objectPool,spawnAmount, spawnPoints,attachToSpawnPoint, keepWorldPosition);
        }

        #region INSPECTOR
        bool IsGameObjectSet => gameObject != null;
        string Title => gameObject == null ? "Spawn" : gameObject.name;
        #endregion
    }
}
