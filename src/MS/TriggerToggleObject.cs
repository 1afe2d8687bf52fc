/*
 * Sets listed objects active or inactive when a collider enters or leaves this trigger.
 * CanTrigger, inherited from Trigger, decides which colliders count. Each entry then gets its
 * enter state or its exit state.
 */
using System;
using MS.Triggers;
using UnityEngine;

namespace MS
{
    [HelpURL(RSE.ExternalLinks.unityDocumentation + "TriggerToggleObject")]
    public class TriggerToggleObject : Trigger
    {
        [Serializable]
        public class ObjectToggle
        {
            public GameObject gameObject;
            public bool stateOnExit;
            /// <summary>
            /// With these defaults, an entry shows its object on enter and hides it on exit.
            /// </summary>
            public bool stateOnEnter = true;
        }

        [SerializeField]
        private ObjectToggle[] toggles;


        /// <summary>
        /// Uses the 3D physics callback, so this object needs a 3D trigger collider.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (this.CanTrigger(other.gameObject))
            {
                EnterToggle();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (this.CanTrigger(other.gameObject))
            {
                ExitToggle();
            }
        }


        private void EnterToggle()
        {
            // Each entry's gameObject is used without a null check, so every entry needs one
            // assigned.
            for(int i = 0; i < toggles.Length; ++i)
            {
                toggles[i].gameObject.SetActive(toggles[i].stateOnEnter);
            }
        }


        private void ExitToggle()
        {
            for(int i = 0; i < toggles.Length; ++i)
            {
                toggles[i].gameObject.SetActive(toggles[i].stateOnExit);
            }
        }
    }
}
