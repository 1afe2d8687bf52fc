/*
 * Replaces an animator's controller with a given override controller; the animator must be set.
 */
using UnityEngine;

namespace MS.Utility
{
    [System.Serializable]
    public class AnimatorSwapper
    {
        public Animator animator;
        public AnimatorOverrideController newAnimator;

        public void Swap()
        {
            animator.runtimeAnimatorController = newAnimator;
        }
    }
}
