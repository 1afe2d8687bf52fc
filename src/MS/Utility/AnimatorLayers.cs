/*
 * Applies each AnimatorLayer's stored weight in array order. A null or empty array does nothing,
 * and entries without an animator skip themselves.
 */
using UnityEngine;
using Sirenix.Utilities;

namespace MS.Utility
{
    [System.Serializable]
    public class AnimatorLayers
    {
        public AnimatorLayer[] animatorLayers;
        public void Play()
        {
            if (animatorLayers.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < animatorLayers.Length; i++)
            {
                animatorLayers[i].SetLayerWeight();
            }

        }

    }
}
