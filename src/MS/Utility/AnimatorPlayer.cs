/*
 * Plays a list of AnimatorState entries, either all of them or one picked at random. There are
 * three entry points: immediate play, a delayed start, and a coroutine that finishes only once the
 * played states' clips should have ended. Each state applies its own delayAnimation, and delayed
 * work runs as coroutines on AnimatorPlayerManager.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;
using Sirenix.Utilities;

namespace MS.Utility
{
    [System.Serializable]
    public class AnimatorPlayer
    {
        [Tooltip("If this is true only 1 random animation state will play")]
        public bool playRandom;
        public AnimatorState[] animatorStates;


        public void Play()
        {
            if (animatorStates.IsNullOrEmpty())
            {
                return;
            }

            if (playRandom)
            {
                animatorStates[Random.Range(0, animatorStates.Length)].Play();
                return;
            }
            for (int i = 0; i < animatorStates.Length; i++)
            {
                animatorStates[i].Play();
            }
        }

        /// <summary>
        /// Ignores playRandom and starts every state, and needs a non-null array. The waits stack:
        /// this wait, the same wait again inside each state's PlayDelayed, then the state's own
        /// delayAnimation. A one-second wait with a 0.5 s delay starts the state after about 2.5 s.
        /// </summary>
        public IEnumerator PlayDelayed(WaitForSeconds waitForSeconds)
        {
            yield return waitForSeconds;
            for (int i = 0; i < animatorStates.Length; i++)
            {
                AnimatorPlayerManager.Instance.StartCoroutine(animatorStates[i].PlayDelayed(waitForSeconds));
            }

        }

        public IEnumerator PlayAndWaitForAnimationEnd()
        {
            if (animatorStates.IsNullOrEmpty())
            {
                yield break;
            }

            // As in Play, one random state or every state plays, once; only those are waited for.
            int first = playRandom ? Random.Range(0, animatorStates.Length) : 0;
            int end = playRandom ? first + 1 : animatorStates.Length;
            float delay = 0;

            for (int i = first; i < end; i++)
            {
                animatorStates[i].Play();
                delay = System.Math.Max(delay, animatorStates[i].delayAnimation);
            }

            // Waits out the longest delay, then one frame so the animator reports the new states
            // before their lengths are read.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            yield return null;

            // Example: delays 0 and 0.5 with clip lengths 2 and 1 give remaining values of 1.5 and
            // 1.0 after the shared 0.5 s wait, so the routine waits 1.5 s more.
            float duration = 0;

            for (int i = first; i < end; i++)
            {
                // A state with a shorter delay has already played for the difference.
                float remaining = animatorStates[i].delayAnimation - delay + animatorStates[i].animator.GetCurrentAnimatorStateInfo(animatorStates[i].stateLayerIndex).length;
                if (remaining > duration)
                {
                    duration = remaining;
                }
            }

            yield return new WaitForSeconds(duration);
        }

        static bool IsValid(AnimatorState[] animatorStates)
        {
            return !animatorStates.IsNullOrEmpty();
        }


        #region INSPECTOR
        bool MultipleStates => !animatorStates.IsNullOrEmpty() && animatorStates.Length > 1;
        #endregion
    }
}
