/*
 * Enables or disables groups of MonoBehaviours, each group either at once or after its own delay
 * through UpdateManager. The activator runs every group in array order and needs a non-null array.
 */
using UnityEngine;
using MS.Manager;

namespace MS.Utility
{
    [System.Serializable]
    public class BehavioursActivator
    {
        public BehavioursContainer[] behavioursActivation;

        public void Execute()
        {

            for (int i = 0; i < behavioursActivation.Length;i++)
            {
                behavioursActivation[i].Execute();
            }
        }
    }

    [System.Serializable]
    public class BehavioursContainer
    {
        public MonoBehaviour[] behaviours;

        public float delay;

        public bool state;
        
        string Label => state ? "Behaviours To Activate" : "Behaviours To Disable";

        public void Execute()
        {
            // Only an exact 0 runs at once; any other value, negative included, goes through the
            // delayed call.
            if(delay == 0)
            {
                ToggleBehaviours();
                return;
            }

            UpdateManager.Instance.DelayMethodCall(delay, ToggleBehaviours, false);


        }

        void ToggleBehaviours()
        {
            UtilityMethods.ToggleMonobehaviours(behaviours, state);
        }

    }



}
