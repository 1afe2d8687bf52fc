/*
 * Wraps the object around a collider's bounds. Once its position leaves the box, the flagged
 * coordinates are mirrored through world zero, and the result is clamped onto the nearest point of
 * the bounds.
 */
using System;
using UnityEngine;
using MS.Manager;
using MS.Utility;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class TeleportToScreenOpposite : ManagedUpdateBehaviour
    {
        [SerializeField]
        private Collider playArea;

        [SerializeField]
        private bool invertX;
        [SerializeField]
        private bool invertY;
        [SerializeField]
        private bool invertZ;

        private void OnValidate()
        {
            update = true;
            updateTime = 0;
            fixedUpdate = false;
            lateUpdate = false;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // bounds is the axis-aligned box around the collider, not its exact shape.
            if (!playArea.bounds.Contains(transform.position))
            {
                Vector3 invertTarget = transform.position;

                if (invertX)
                {
                    invertTarget.x = -invertTarget.x;
                }
                if (invertY)
                {
                    invertTarget.y = -invertTarget.y;
                }
                if (invertZ)
                {
                    invertTarget.z = -invertTarget.z;
                }

                // With bounds from -10 to 10 on x and invertX set, leaving at x 10.5 gives -10.5,
                // which clamps to -10.
                transform.position = playArea.ClosestPointOnBounds(invertTarget);
            }
        }
    }
}
