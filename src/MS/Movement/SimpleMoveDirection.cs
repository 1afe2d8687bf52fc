/*
 * Moves the object on each update along one of its own axes, chosen by direction and negated when
 * invert is set, at moveSpeed units per second.
 */
using UnityEngine;
using MS.Manager;

using MS.Utility;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class SimpleMoveDirection : ManagedUpdateBehaviour
    {
        public float moveSpeed = 2;
        public enum Direction
        {
            Forward,
            Up,
            Right
        }
        public Direction direction;
        public bool invert;

        /// <summary>
        /// Turns on the inherited update flag, zeroes updateTime, and turns off fixedUpdate and
        /// lateUpdate.
        /// </summary>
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

            var newDirection = GetDirection();
            // With moveSpeed 2 and a 0.5 second frame, the object moves 1 unit.
            transform.position += newDirection * moveSpeed * Time.deltaTime;
        }

        /// <summary>
        /// Returns the chosen local axis in world space. The zero vector and the error log are
        /// reached only by a value outside the three defined ones.
        /// </summary>
        Vector3 GetDirection()
        {
            if (direction == Direction.Forward)
            {
                if (invert)
                {
                    return -transform.forward;
                }

                return transform.forward;
            }

            if (direction == Direction.Right)
            {
                if (invert)
                {
                    return -transform.right;
                }

                return transform.right;
            }

            if (direction == Direction.Up)
            {
                if (invert)
                {
                    return -transform.up;
                }

                return transform.up;
            }

            Debug.LogError("No direction found! This shouldn't be happening!");
            return Vector3.zero;
        }
    }
}
