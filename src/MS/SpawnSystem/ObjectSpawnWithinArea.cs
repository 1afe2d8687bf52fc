/*
 * Spawns up to spawnAmount objects at random points in a collider's bounds, one every
 * timeBetweenSpawns seconds, and then disables itself. Each spawn picks a prefab at random or in
 * turn. The object comes either from the pool for that prefab, which Awake gathers from
 * ObjectPoolManager, or from a fresh Instantiate.
 */
using MS.Manager;
using System;
using UnityEngine;

namespace MS.SpawnSystem
{
    [HelpURL("")]
    public class ObjectSpawnWithinArea : ManagedUpdateBehaviour
    {
        [SerializeField]
        private GameObject[] objects;
        [SerializeField]
        private float timeBetweenSpawns;
        [SerializeField]
        private int spawnAmount = 10;
        [SerializeField]
        private bool poolObjects = true;

        [Tooltip("Spawn objects in the list randomly, otherwise they will spawn in order")]
        public bool randomSpawn = true;

        [Tooltip("A collider used to define the area where to spawn")]
        [SerializeField]
        private Collider spawnArea;

        private ObjectPool[] objectPools;

        private float timeElapsedSinceSpawn;

        private int spawnIndex;

        private int spawnCount;

        /// <summary>
        /// Forces these settings in the editor so the spawner is ticked every frame and its own
        /// timer does the pacing.
        /// </summary>
        private void OnValidate()
        {
            update = true;
            updateTime = 0;
            lateUpdate = false;
            fixedUpdate = false;
        }

        private void Awake()
        {
            if (poolObjects)
            {
                // Each pool sits at the same index as its prefab, so spawnIndex selects both.
                objectPools = new ObjectPool[objects.Length];

                for (int i = 0; i < objectPools.Length; i++)
                {
                    objectPools[i] = ObjectPoolManager.Instance.GetPool(objects[i]);
                }
            }
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (spawnCount >= spawnAmount)
            {
                // Disabling removes the spawner from UpdateManager's list. spawnCount is not
                // reset, so re-enabling it only disables it again.
                enabled = false;
                return;
            }

            timeElapsedSinceSpawn += Time.deltaTime;

            if (timeElapsedSinceSpawn >= timeBetweenSpawns)
            {
                Spawn();
            }
        }

        private void Spawn()
        {
            timeElapsedSinceSpawn = 0;

            // Points come from the axis-aligned bounds, so for a rotated or non-box collider they
            // can fall outside the collider's own shape.
            var randomX = UnityEngine.Random.Range(spawnArea.bounds.min.x, spawnArea.bounds.max.x);
            var randomY = UnityEngine.Random.Range(spawnArea.bounds.min.y, spawnArea.bounds.max.y);
            var randomZ = UnityEngine.Random.Range(spawnArea.bounds.min.z, spawnArea.bounds.max.z);

            var spawnPoint = new Vector3(randomX, randomY, randomZ);

            if (randomSpawn)
            {
                spawnIndex = UnityEngine.Random.Range(0, objects.Length);

                SpawnObject(spawnPoint);
            }

            else
            {
                SpawnObject(spawnPoint);

                // Advances after spawning, so with three objects the order is 0, 1, 2, 0.
                spawnIndex = (spawnIndex + 1) % objects.Length;
            }
        }

        private void SpawnObject(Vector3 spawnPoint)
        {
            if (poolObjects)
            {
                objectPools[spawnIndex].Spawn(spawnPoint);
            }

            else
            {
                Instantiate(objects[spawnIndex], spawnPoint, objects[spawnIndex].transform.rotation);
            }

            spawnCount++;
        }
    }

}
