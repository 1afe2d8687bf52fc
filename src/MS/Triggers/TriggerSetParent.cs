/*
 * Reparents allowed objects to parentOnEnter when they enter the trigger and to parentOnExit when
 * they leave. An unset parentOnExit moves them to the scene root.
 */
using UnityEngine;

namespace MS.Triggers
{
    [HelpURL("")]
    public class TriggerSetParent : Trigger
    {
        [SerializeField]
        private Transform parentOnEnter;

        [SerializeField]
        private Transform parentOnExit;

        private void OnTriggerEnter(Collider other)
        {
            if (CanTrigger(other.gameObject))
            {
                other.gameObject.transform.SetParent(parentOnEnter);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (CanTrigger(other.gameObject))
            {
                other.gameObject.transform.SetParent(parentOnExit);
            }
        }
    }
}
