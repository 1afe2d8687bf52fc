/*
 * Calls Load on the assigned LevelLoader whenever an allowed object enters the trigger collider.
 */
using UnityEngine;

namespace MS.Triggers
{
    [HelpURL("")]
    public class TriggerLevelLoad : Trigger
    {
        [SerializeField]
        private LevelLoader levelToLoad;

        private void OnTriggerEnter(Collider other)
        {
            if (CanTrigger(other.gameObject))
            {
                levelToLoad.Load();
            }
        }
    }
}
