/*
 * Places the object at the assigned Raycaster's hit on each update and, if enabled, tilts its up
 * axis to match the surface normal. Without a hit it stays where it is.
 */
using UnityEngine;
using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class PositionToRaycastHitNormal : ManagedUpdateBehaviour
    {
        [SerializeField]
        private bool followNormalRotation = true;

        [SerializeField]
        private Raycaster raycaster;
        [SerializeField]
        private float verticalOffset;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (raycaster.Hit.collider != null)
            {
                transform.position = raycaster.Hit.point + raycaster.Hit.normal;
                // The offset uses transform.up from before this frame's tilt. The hit normal has
                // unit length, so the object already sits one unit off the surface before the
                // offset is added.
                transform.position = transform.position + transform.up * verticalOffset;

                if (followNormalRotation)
                {
                    transform.rotation = Quaternion.FromToRotation(Vector3.up, raycaster.Hit.normal);
                }
            }
        }
    }
}
