/*
 * Applies groups of preset animator parameter values. The outer set runs each group in order, and
 * each group sends its bool, trigger, int and float entries in that order, skipping any entry
 * whose hash is 0.
 */
using UnityEngine;
using Sirenix.Utilities;

namespace MS.Utility
{
    [System.Serializable]
    public class AnimatorParametersSets
    {
        public AnimatorParametersSet[] animatorParametersSets;

        public void Execute()
        {
            // A null or empty array does nothing.
            if(animatorParametersSets.IsNullOrEmpty())
            {
                return;
            }

            for (int i = 0; i < animatorParametersSets.Length; i++)
            {
                animatorParametersSets[i].Execute();
            }
        }
    }

    [System.Serializable]
    public class AnimatorParametersSet
    {
        public AnimatorBoolParameter setBool;
        public AnimatorTriggerParameter setTrigger;
        public AnimatorIntParameter setInt;
        public AnimatorFloatParameter setFloat;
        public void Execute()
        {
            setBool.SetValue();
            setTrigger.SetValue();
            setInt.SetValue();
            setFloat.SetValue();
        }
    }
}
