/*
 * Snaps the object's height onto whatever the assigned Raycaster hits, plus an offset, and reports
 * through IsGrounded whether there was a hit. Without a hit the position is left unchanged.
 */
using UnityEngine;
using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class Grounder : ManagedUpdateBehaviour
    {
        [SerializeField]
        private Raycaster groundCheck;
        [SerializeField]
        private float verticalOffset;

        public bool IsGrounded { get; private set; }

        private void OnValidate()
        {
            update = true;
            fixedUpdate = false;
            lateUpdate = false;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (groundCheck.Hit.collider != null)
            {
                IsGrounded = true;

                // The height comes from the hit point plus the offset.
                var targetPosition = groundCheck.Hit.point;

                // Only the y part of this sum survives, because x and z are restored next. For an
                // upright object, a hit at y 2 with offset 0.5 gives y 2.5; when the object is
                // tilted, a smaller transform.up.y shrinks the offset.
                targetPosition = targetPosition + transform.up * verticalOffset;
                targetPosition.x = transform.position.x;
                targetPosition.z = transform.position.z;

                transform.position = targetPosition;

                return;
            }

            IsGrounded = false;
        }
    }
}
