/*
 * Wraps one animator parameter for each type (bool, trigger, float and int), each holding the
 * animator, the parameter name and a stored value. A parameter is addressed by parameterHash, and
 * every SetValue returns without effect while that hash is 0; SetParameterHash writes 0 when no
 * animator is set. The no-argument SetValue sends the stored value, while the one-argument form
 * stores the given value first and then sends it. Parameters lists the names an entry can choose,
 * filtered by type in each subclass.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using MS.Utility;

namespace MS.Utility
{
    [System.Serializable]
    public class BaseAnimatorParameter
    {
        public Animator animator;


        public string parameterName;

        /// <summary>
        /// 0 marks an unset parameter: every SetValue checks it before touching the animator.
        /// </summary>
        public int parameterHash;

        void SetParameterHash()
        {
            if (animator == null)
            {
                parameterHash = 0;
                return;
            }
            // Animator.StringToHash gives the same int for the same name, so the hash addresses
            // the animator's parameter without keeping the string.
            parameterHash = Animator.StringToHash(parameterName);
        }
        /// <summary>
        /// The base version lists every parameter name the animator has, regardless of type.
        /// </summary>
        public virtual List<string> Parameters()
        {
            if(animator == null)
            {
                return new List<string>();
            }

            return UtilityMethods.GetAnimatorParametersNames(animator);
        }
        #region INSPECTOR
        bool IsAnimatorFilled => animator != null;
        #endregion
    }

    [System.Serializable]
    public class AnimatorBoolParameter : BaseAnimatorParameter
    {
        public bool value;
        public void SetValue()
        {
            if(parameterHash == 0)
            {
                return;
            }

            animator.SetBool(parameterHash, value);
        }
        public void SetValue(bool value)
        {
            if (parameterHash == 0)
            {
                return;
            }
            // Stored as well as sent, so a later SetValue() without an argument sends the same
            // value again.
            this.value = value;
            animator.SetBool(parameterHash, value);
        }
        public override List<string> Parameters()
        {
            if (animator == null)
            {
                return new List<string>();
            }

            List<AnimatorControllerParameter> parameters = UtilityMethods.GetAnimatorParameters(animator);
            List<string> boolParameters = new List<string>();

            // Keeps only Bool parameters, in controller order: Jump(bool), Speed(float),
            // Grounded(bool) yields Jump and Grounded, then the empty entry.
            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters[i].type == AnimatorControllerParameterType.Bool)
                {
                    boolParameters.Add(parameters[i].name);
                }
            }

            // An empty entry is appended after the matches, so once an animator is set the list is
            // never empty.
            boolParameters.Add(string.Empty);

            return boolParameters;

        }
    }

    [System.Serializable]
    public class AnimatorTriggerParameter : BaseAnimatorParameter
    {
        public bool value;
        public void SetValue()
        {
            if (parameterHash == 0)
            {
                return;
            }

            // True fires the trigger; false clears a trigger that was set earlier but not yet
            // consumed by a transition.
            if (value)
            {
                animator.SetTrigger(parameterHash);
                return;
            }

            animator.ResetTrigger(parameterHash);
        }
        public void SetValue(bool value)
        {
            if (parameterHash == 0)
            {
                return;
            }
            // Stored before firing, so a later SetValue() repeats the same set or reset.
            this.value = value;
            if (value)
            {
                animator.SetTrigger(parameterHash);
                return;
            }

            animator.ResetTrigger(parameterHash);
        }

        public override List<string> Parameters()
        {
            if (animator == null)
            {
                return new List<string>();
            }

            List<AnimatorControllerParameter> parameters = UtilityMethods.GetAnimatorParameters(animator);
            List<string> triggerParameters = new List<string>();

            for (int i = 0; i < parameters.Count; i++)
            {
                // Only Trigger parameters are kept; the empty entry follows, as in the bool list.
                if (parameters[i].type == AnimatorControllerParameterType.Trigger)
                {
                    triggerParameters.Add(parameters[i].name);
                }
            }

            triggerParameters.Add(string.Empty);

            return triggerParameters;

        }
    }

    [System.Serializable]
    public class AnimatorFloatParameter : BaseAnimatorParameter
    {
        public float value;
        public void SetValue()
        {
            if (parameterHash == 0)
            {
                return;
            }

            animator.SetFloat(parameterHash, value);
        }
        public void SetValue(float value)
        {
            if (parameterHash == 0)
            {
                return;
            }
            this.value = value;
            animator.SetFloat(parameterHash, value);
        }

        public override List<string> Parameters()
        {
            if (animator == null)
            {
                return new List<string>();
            }

            List<AnimatorControllerParameter> parameters = UtilityMethods.GetAnimatorParameters(animator);
            List<string> floatParameters = new List<string>();

            for (int i = 0; i < parameters.Count; i++)
            {
                // Only Float parameters are kept, with the empty entry appended last.
                if (parameters[i].type == AnimatorControllerParameterType.Float)
                {
                    floatParameters.Add(parameters[i].name);
                }
            }

            floatParameters.Add(string.Empty);

            return floatParameters;

        }
    }

    [System.Serializable]
    public class AnimatorIntParameter : BaseAnimatorParameter
    {
        public int value;
        public void SetValue()
        {
            if (parameterHash == 0)
            {
                return;
            }

            animator.SetInteger(parameterHash, value);
        }
        public void SetValue(int value)
        {
            if (parameterHash == 0)
            {
                return;
            }
            this.value = value;
            animator.SetInteger(parameterHash, value);
        }

        public override List<string> Parameters()
        {
            if (animator == null)
            {
                return new List<string>();
            }

            List<AnimatorControllerParameter> parameters = UtilityMethods.GetAnimatorParameters(animator);
            List<string> intParameters = new List<string>();

            for (int i = 0; i < parameters.Count; i++)
            {
                // Only Int parameters are kept, with the empty entry appended last.
                if (parameters[i].type == AnimatorControllerParameterType.Int)
                {
                    intParameters.Add(parameters[i].name);
                }
            }

            intParameters.Add(string.Empty);

            return intParameters;
        }
    }
}
