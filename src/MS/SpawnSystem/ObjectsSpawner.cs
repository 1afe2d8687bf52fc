/*
 * Groups several ObjectSpawner entries and triggers either one chosen at random or all of them in
 * array order.
 */
using System;
using UnityEngine;
using Sirenix.Utilities;
using Sirenix.Serialization;

namespace MS.SpawnSystem
{
    [Serializable]
    public class ObjectsSpawner
    {
        [Tooltip("Only one spawner will be used randomly")]
        public bool randomize;
        public ObjectSpawner[] objectSpawners;

        public void Spawn()
        {
            // A null or empty array spawns nothing. With randomize, each entry has an equal
            // chance, e.g. one in three for three entries.
            if (objectSpawners.IsNullOrEmpty())
            {
                return;
            }

            if (randomize)
            {
                objectSpawners[UnityEngine.Random.Range(0, objectSpawners.Length)].Spawn();
                return;
            }

            for (int i = 0; i < objectSpawners.Length; i++)
            {
                objectSpawners[i].Spawn();
            }
        }


        #region INSPECTOR
        bool IsMultiple => !objectSpawners.IsNullOrEmpty() && objectSpawners.Length > 1;
        #endregion
    }
}
