/*
 * Base class for components that UpdateManager ticks instead of their own Unity callbacks.
 * Enabling adds the component to each manager list whose flag is set, and disabling removes it
 * from those lists. The update, lateUpdate and fixedUpdate flags are read only at these two
 * moments, so they must hold the same values at both. Overrides of ManagedUpdate and
 * ManagedLateUpdate must call the base so the elapsed timers reset.
 */
using UnityEngine;

namespace MS.Manager
{
    [HelpURL("")]
    public class ManagedUpdateBehaviour : MonoBehaviour
    {
        public bool update = true;
        /// <summary>
        /// Seconds to accumulate between ManagedUpdate calls; 0 means it runs every frame.
        /// </summary>
        public float updateTime;
        public bool fixedUpdate = false;
        public bool lateUpdate = false;
        public float lateUpdateTime;
        public bool cull;
        public float cullDistance = 30f;
        public float timeElapsedSinceLastUpdate;
        public float timeElapsedSinceLastLateUpdate;

        protected virtual void OnEnable()
        {
            if (update)
                UpdateManager.Instance.managedUpdateBehaviours_Update.Add(this);

            if (lateUpdate == true)
                UpdateManager.Instance.managedUpdateBehaviours_LateUpdate.Add(this);

            if (fixedUpdate == true)
                UpdateManager.Instance.managedUpdateBehaviours_FixedUpdate.Add(this);
        }

        protected virtual void OnDisable()
        {
            if (update)
                UpdateManager.InstanceAvailable.managedUpdateBehaviours_Update.Remove(this);

            if (lateUpdate == true)
                UpdateManager.InstanceAvailable.managedUpdateBehaviours_LateUpdate.Remove(this);

            if (fixedUpdate == true)
                UpdateManager.InstanceAvailable.managedUpdateBehaviours_FixedUpdate.Remove(this);
        }

        public virtual void ManagedUpdate()
        {
            timeElapsedSinceLastUpdate = 0;
        }

        public virtual void ManagedLateUpdate()
        {
            timeElapsedSinceLastLateUpdate = 0;
        }

        public virtual void ManagedFixedUpdate()
        {

        }

        public virtual void Culled()
        {

        }
    }
}
