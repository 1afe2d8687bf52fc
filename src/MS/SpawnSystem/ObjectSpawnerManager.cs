/*
 * Carries out spawn requests in four ways: instantiated or pooled, and either immediately or
 * through a coroutine that waits before each spawn. Every variant repeats the given count and
 * picks a spawn point at random each time. It can parent the result to that point, then raises the
 * static OnObjectSpawned event with the new object. One event-args instance is shared by every
 * spawn, so handlers see the current object only while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MS.SpawnSystem
{
    public class ObjectSpawnerManager : Singleton<ObjectSpawnerManager>
    {
        /// <summary>
        /// Static, so subscribers hear spawns from any caller; the sender passed is the manager
        /// instance.
        /// </summary>
        public static event EventHandler<ObjectSpawnedEventArgs> OnObjectSpawned;
        public class ObjectSpawnedEventArgs : EventArgs
        {
            public GameObject gameObject;
        }
        /// <summary>
        /// Reused for every raise: its gameObject is overwritten by the next spawn, so a handler
        /// must read it during the call rather than keep the args.
        /// </summary>
        ObjectSpawnedEventArgs objectSpawnedEventArgs = new ObjectSpawnedEventArgs();
        public void SpawnPooledObjectDelayed(WaitForSeconds wait, int repeat, ObjectPool pool, Transform[] spawnPoints, bool attach, bool keepWorldPosition)
        {
            StartCoroutine(SpawnPooledObjectDelayedRoutine(wait, repeat, pool, spawnPoints, attach, keepWorldPosition));
        }
        IEnumerator SpawnPooledObjectDelayedRoutine(WaitForSeconds wait, int repeat, ObjectPool pool, Transform[] spawnPoints, bool attach, bool keepWorldPosition)
        {
            for (int i = 0; i < repeat;i++)
            {
                // The wait comes before each spawn, including the first: repeat 3 with a
                // one-second wait spawns at about 1, 2 and 3 seconds.
                yield return wait;
                // Random.Range with ints excludes the upper bound, so index runs from 0 to Length
                // - 1. spawnPoints must hold at least one point, or the indexing throws.
                int index = UnityEngine.Random.Range(0, spawnPoints.Length);
                if (attach)
                {
                    objectSpawnedEventArgs.gameObject = pool.Spawn(spawnPoints[index].position, spawnPoints[index].rotation, spawnPoints[index],keepWorldPosition);
                }
                else
                {
                    objectSpawnedEventArgs.gameObject = pool.Spawn(spawnPoints[index].position, spawnPoints[index].rotation);
                }
                
                OnObjectSpawned?.Invoke(this, objectSpawnedEventArgs);
            }
        }
        public void SpawnObjectDelayed(WaitForSeconds wait, int repeat, GameObject gameObject, Transform[] spawnPoints, bool attach, bool keepWorldPosition)
        {
            StartCoroutine(SpawnObjectDelayedRoutine(wait, repeat, gameObject, spawnPoints, attach, keepWorldPosition));
        }
        IEnumerator SpawnObjectDelayedRoutine(WaitForSeconds wait,int repeat, GameObject gameObject, Transform[] spawnPoints, bool attach, bool keepWorldPosition)
        {
            for (int i = 0; i < repeat; i++)
            {
                yield return wait;
                int index = UnityEngine.Random.Range(0, spawnPoints.Length);
                if (attach)
                {
                    objectSpawnedEventArgs.gameObject = Instantiate(gameObject, spawnPoints[index].position, spawnPoints[index].rotation);
                    // The object is created at the point first, so keepWorldPosition true leaves
                    // it on the point. False turns its world values into local ones: a point at
                    // (5,0,0) with no rotation or scale puts it at (10,0,0).
                    objectSpawnedEventArgs.gameObject.transform.SetParent(spawnPoints[index], keepWorldPosition);
                }
                else
                {
                    objectSpawnedEventArgs.gameObject = Instantiate(gameObject, spawnPoints[index].position, spawnPoints[index].rotation);
                }
                OnObjectSpawned?.Invoke(this, objectSpawnedEventArgs);
            }
        }
        public void SpawnPooledObject(ObjectPool objectPool, int spawnAmount, Transform[] spawnPoints, bool attachSpawnedObjectToSpawnPoint, bool keepWorldPosition)
        {

            // Runs every spawn within this one call, and each spawn still raises the event
            // separately.
            for (int i = 0; i < spawnAmount; i++)
            {
                int index = UnityEngine.Random.Range(0, spawnPoints.Length);
                if (attachSpawnedObjectToSpawnPoint)
                {
                    objectSpawnedEventArgs.gameObject = objectPool.Spawn(spawnPoints[index].position, spawnPoints[index].rotation, spawnPoints[index], keepWorldPosition);
                }
                else
                {
                    objectSpawnedEventArgs.gameObject = objectPool.Spawn(spawnPoints[index].position, spawnPoints[index].rotation);
                }
                
                OnObjectSpawned?.Invoke(this, objectSpawnedEventArgs);
            }
        }


        public void SpawnObject(GameObject obj, int spawnAmount, Transform[] spawnPoints, bool attachSpawnedObjectToSpawnPoint, bool keepWorldPosition)
        {
            for (int i = 0; i < spawnAmount; i++)
            {
                int index = UnityEngine.Random.Range(0, spawnPoints.Length);
                if (attachSpawnedObjectToSpawnPoint)
                {
                    objectSpawnedEventArgs.gameObject = Instantiate(obj, spawnPoints[index].position, spawnPoints[index].rotation);
                    objectSpawnedEventArgs.gameObject.transform.SetParent(spawnPoints[index], keepWorldPosition);
                }
                else
                {
                    objectSpawnedEventArgs.gameObject = Instantiate(obj, spawnPoints[index].position, spawnPoints[index].rotation);
                }
                
                OnObjectSpawned?.Invoke(this, objectSpawnedEventArgs);
            }
        }
    }
}
