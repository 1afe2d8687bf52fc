/*
 * Spawns from the attached pool at a random spawn point every spawnRate seconds, waiting first so
 * nothing appears before the first interval. The wait object is cached, so a new spawnRate takes
 * effect only when OnValidate rebuilds it and restarts the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ObjectPool))]
public class ObjectSpawnerTimer : MonoBehaviour
{
    [Tooltip("Amount of time between spawns")]
    public float spawnRate = 3;
    [SerializeField] private Transform[] spawnPoints;
    private ObjectPool _objectPool;
    private WaitForSeconds wait_timer;

    private void OnValidate()
    {
        StopAllCoroutines();
        wait_timer = new WaitForSeconds(spawnRate);
        StartCoroutine(Spawn());
    }
    void Awake()
    {
        _objectPool = GetComponent<ObjectPool>();
        wait_timer = new WaitForSeconds(spawnRate);
    }
    void Start()
    {
        // A loop that validation started before startup is replaced, so only one runs.
        StopAllCoroutines();
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        while (isActiveAndEnabled)
        {
            yield return wait_timer;

            // The int overload excludes the upper bound, so three points give indices 0 to 2.
            int pos = Random.Range(0, spawnPoints.Length);
            _objectPool.Spawn(spawnPoints[pos].position, spawnPoints[pos].rotation);
        }
    }
}
