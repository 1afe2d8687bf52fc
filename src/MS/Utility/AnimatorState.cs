/*
 * Plays one named animator state, either immediately or after delayAnimation; the delayed case
 * goes to AnimatorPlayerManager as a coroutine. Play resolves the hash and layer before anything
 * else, while PlayDirect uses them as stored. PlayAndWaitForAnimationEnd plays the state and then
 * waits out its clip length, so callers can yield on it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.Serialization;
using Sirenix.Utilities;

namespace MS.Utility
{
    /// <summary>
    /// Stores a state hash and layer index resolved from stateName each time it plays.
    /// </summary>
    [System.Serializable]
	public class AnimatorState
	{
        public Animator animator;


        public string stateName;

        public float delayAnimation;

        [HideInInspector]
        public int stateHash;
        [HideInInspector]
        public int stateLayerIndex;

        /// <summary>
        /// Built on the first delayed Play and reused, so its length stays at the delayAnimation
        /// seen then. PlayAndWaitForAnimationEnd yields on it only after Play has built it.
        /// </summary>
        WaitForSeconds wait_delay;
        public void PlayDirect()
        {
            // Needs a non-null animator and a stateHash set by an earlier Play.
            animator.Play(stateHash);
        }
        public void Play()
        {
            if (animator == null)
            {
                return;
            }

            SetHash();

            if (delayAnimation > 0)
            {
                if (wait_delay == null)
                {
                    wait_delay = new WaitForSeconds(delayAnimation);
                }
                AnimatorPlayerManager.Instance.PlayDelayed(this, wait_delay);
                return;
            }
            animator.Play(stateHash);
        }
        public IEnumerator PlayDelayed(WaitForSeconds waitForSeconds)
        {
            if (animator == null)
            {
                yield break;
            }

            // This wait comes before Play, which adds delayAnimation again when it is positive.
            yield return waitForSeconds;
            Play();
        }

        public IEnumerator PlayAndWaitForAnimationEnd()
        {
            if (animator == null)
            {
                yield break;
            }
            Play();

            // A delayed state starts only after its delay; then one frame so the state info
            // reflects the state just played.
            if (delayAnimation > 0)
            {
                yield return wait_delay;
            }
            yield return null;

            // Reads the length of whichever state is current on stateLayerIndex; a 2 s clip ends
            // the routine about 2 s plus a frame after the delay.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(stateLayerIndex).length);
        }

        private void SetHash()
        {
            // Play reruns this, so a changed stateName or animator is followed.
            stateHash = Animator.StringToHash(stateName);
            stateLayerIndex = UtilityMethods.GetAnimatorStateLayerIndex(animator, stateName);
        }

        #region INSPECTOR
        string[] States
        {
            get
            {
                if(animator == null)
                {
                    return new string[0];
                }

                return UtilityMethods.GetAnimatorStates(animator).ToArray();
            }
        }
        #endregion
    }
}
