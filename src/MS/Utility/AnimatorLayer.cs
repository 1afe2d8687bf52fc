/*
 * Sets the weight of one named animator layer from the stored layerWeight, a given weight, or an
 * on/off toggle mapped to 1 or 0. With no animator set, each overload returns without change.
 */
using UnityEngine;
using Sirenix.Serialization;
using Sirenix.Utilities;
using System.Linq;

namespace MS.Utility
{
    /// <summary>
    /// Layer index is resolved from layerName by SetLayerIndex before each weight is set.
    /// </summary>
    [System.Serializable]
    public class AnimatorLayer
    {
        public Animator animator;
        [SerializeField]
        string layerName;
        [Range(0,1)]
        public float layerWeight = 1f;

        /// <summary>
        /// Overwritten from layerName on every weight call, so a value set here by hand is not
        /// kept.
        /// </summary>
        [HideInInspector]
        public int layerIndex;


        public void SetLayerWeight()
        {
            if (animator == null)
            {
                return;
            }

            SetLayerIndex();
            animator.SetLayerWeight(layerIndex, layerWeight);
        }
        /// <summary>
        /// The given weight applies to this call only; layerWeight is left unchanged.
        /// </summary>
        public void SetLayerWeight(float weight)
        {
            if (animator == null)
            {
                return;
            }

            SetLayerIndex();
            animator.SetLayerWeight(layerIndex, weight);
        }
        public void SetLayerWeight(bool toggle)
        {
            if (animator == null)
            {
                return;
            }

            SetLayerIndex();
            animator.SetLayerWeight(layerIndex, toggle ? 1 : 0);
        }

        private void SetLayerIndex()
        {
            layerIndex = UtilityMethods.GetAnimatorLayerIndex(animator, layerName);
        }

        #region INSPECTOR
        /// <summary>
        /// Names offered for layerName; an empty array when no animator is set.
        /// </summary>
        string[] Layers
        {
            get
            {
                if (animator == null)
                    return new string[0];

                return UtilityMethods.GetAnimatorLayers(animator).ToArray();
            }
        }
        #endregion
    }
}
