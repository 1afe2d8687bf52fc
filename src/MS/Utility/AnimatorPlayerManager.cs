/*
 * Runs delayed state playback as a coroutine: waits the given time, then plays the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MS.Utility
{
    [HelpURL("")]
    public class AnimatorPlayerManager : Singleton<AnimatorPlayerManager>
    {
        public void PlayDelayed(AnimatorState state, WaitForSeconds waitForSeconds)
        {
            StartCoroutine(PlayDelayedRoutine(state, waitForSeconds));
        }

        IEnumerator PlayDelayedRoutine(AnimatorState state ,WaitForSeconds waitForSeconds)
        {
            yield return waitForSeconds;

            // PlayDirect skips hash resolution and the delay, relying on the stateHash that Play
            // already set.
            state.PlayDirect();
        }


    }
}
