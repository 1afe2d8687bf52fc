/*
 * Plays the assigned AnimatorPlayer each time an allowed object enters the trigger; there is no
 * once-only guard, so every re-entry plays it again.
 */
using MS.Utility;
using UnityEngine;

namespace MS.Triggers
{
    [HelpURL("")]
    public class TriggerAnimatorPlay : Trigger
    {
        [SerializeField]
        private AnimatorPlayer animatorPlayer;

        private void OnTriggerEnter(Collider other)
        {
            if (CanTrigger(other.gameObject))
            {
                animatorPlayer.Play();
            }
        }
    }
}
