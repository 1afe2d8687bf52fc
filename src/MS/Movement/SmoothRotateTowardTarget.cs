/*
 * Turns the object toward the target at a capped angular rate on each update, using a chosen world
 * axis as the up hint.
 */
using UnityEngine;

using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class SmoothRotateTowardTarget : ManagedUpdateBehaviour
    {
        public Transform target;
        public float rotationSpeed = 2;

        public enum Direction
        {
            Forward,
            Right,
            Up
        }
        public Direction upAxis;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // The local forward default survives only for a value outside the three defined ones.
            // The cases themselves use world axes, not the object's own axes.
            Vector3 upAxisNormalized = transform.forward;
            switch (upAxis)
            {
                case Direction.Forward:
                    upAxisNormalized = Vector3.forward;
                    break;
                case Direction.Right:
                    upAxisNormalized = Vector3.right;
                    break;
                case Direction.Up:
                    upAxisNormalized = Vector3.up;
                    break;
                default:
                    break;
            }

            var targetRotation = Quaternion.LookRotation(target.position - transform.position, upAxisNormalized);

            // rotationSpeed is in degrees per second, so at 2 a 90 degree turn takes 45 seconds.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }
}
