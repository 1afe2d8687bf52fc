/*
 * Instantiates testPrefab in batches of amountToSpawnPerFrame, one batch per frame, until x
 * reaches objectsToTest. The count is checked only per batch, so 10000 and 1000 take ten frames,
 * while 10000 and 3000 stop at 12000.
 */
using System.Collections;
using UnityEngine;

namespace MS.Test
{
    [HelpURL("")]
    public class TestUpdateManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject testPrefab;

        [SerializeField]
        private int objectsToTest = 10000;

        [SerializeField]
        private int amountToSpawnPerFrame = 1000;

        public int x;

        private IEnumerator Start()
        {
            while (x < objectsToTest)
            {
                for (int i = 0; i < amountToSpawnPerFrame; i++)
                {
                    Instantiate(testPrefab);
                    x++;
                }

                yield return null;
            }
        }
    }
}
