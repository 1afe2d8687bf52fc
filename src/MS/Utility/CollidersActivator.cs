/*
 * Runs every CollidersContainer in array order; the array must be non-null, and an empty one does
 * nothing.
 */
using UnityEngine;
using MS.Manager;

namespace MS.Utility
{
    [System.Serializable]
    public class CollidersActivator
    {
        public CollidersContainer[] collidersActivation;

        public void Execute()
        {

            for (int i = 0; i < collidersActivation.Length; i++)
            {
                collidersActivation[i].Execute();
            }
        }
    }
}
