/*
 * Turns one chosen local axis of the object toward the velocity reported by the assigned
 * VelocityTracker on each update. When originalRotationInIdle is set, the rotation captured in
 * Awake is restored whenever the velocity is exactly zero.
 */
using UnityEngine;

using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class RotateTowardMovingDirection : ManagedUpdateBehaviour
    {
        [SerializeField]
        VelocityTracker velocityTracker;

        enum Direction
        {
            Up,
            Right,
            Forward
        }
        [SerializeField]
        Direction directionToRotate;

        [SerializeField]
        [Tooltip ("When the object is not moving it will use the original rotation")]
        bool originalRotationInIdle = true;

        Quaternion originalRotation;

        private void Awake()
        {
            originalRotation = transform.rotation;
        }

        /// <summary>
        /// Turns on the inherited update flag, zeroes updateTime, and turns off lateUpdate and
        /// fixedUpdate.
        /// </summary>
        private void OnValidate()
        {
            update = true;
            updateTime = 0.0f;
            lateUpdate = false;
            fixedUpdate = false;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // Only a velocity of exactly zero restores the rotation here, since a magnitude is
            // never negative.
            if (originalRotationInIdle)
            {
                // At rest this resets to the rotation the object started with.
                if (velocityTracker.Velocity.magnitude <= 0.0f)
                {
                    transform.rotation = originalRotation;
                    return;
                }
            }

            // Speeds above zero up to 0.1 change nothing, so the last rotation holds. For example,
            // a velocity of (0.05, 0, 0) leaves the object as it is.
            if (velocityTracker.Velocity.magnitude > 0.1f)
            {
                switch (directionToRotate)
                {
                    case Direction.Up:
                        transform.up = velocityTracker.Velocity;
                        break;
                    case Direction.Right:
                        transform.right = velocityTracker.Velocity;
                        break;
                    case Direction.Forward:
                        transform.forward = velocityTracker.Velocity;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
