/*
 * Forces the rotation back to lockedRotation on every update, overriding any rotation set earlier
 * in the frame. With lockRotationAtStart set, Start records the current rotation as the lock;
 * otherwise the serialized or assigned value is used.
 */
using UnityEngine;

using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class LockRotation : ManagedUpdateBehaviour
    {
        [SerializeField]
        private bool lockRotationAtStart;
        public Quaternion lockedRotation;

        private void OnValidate()
        {
            update = true;
            fixedUpdate = false;
            lateUpdate = false;
        }

        private void Start()
        {
            if (lockRotationAtStart)
            {
                lockedRotation = transform.rotation;
            }
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            transform.rotation = lockedRotation;
        }
    }
}
