/*
 * Sways the object left and right along world x around the x it had when enabled, while keeping
 * its current y and z. A progress value runs from 0 to 1 and back, and each update places the
 * object on the line between two points set around the stored center.
 */
using MS.Manager;
using UnityEngine;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class MoveForwardS : ManagedUpdateBehaviour
    {
        [SerializeField]
        private float moveSpeed = 5;
        [SerializeField]
        private float horizontalMoveWidth = 3;

        private bool movingRight = true;

        private Vector3 center;
        private Vector3 leftPoint;
        private Vector3 rightPoint;

        private float lerp;

        private void OnValidate()
        {
            update = true;
            lateUpdate = false;
            fixedUpdate = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            center = transform.position;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // Only the x captured in OnEnable persists; y and z follow the object's current
            // position on every frame.
            center = new Vector3(center.x, transform.position.y, transform.position.z);

            // rightPoint sits at +width and leftPoint at -width on x.
            rightPoint = new Vector3(center.x + horizontalMoveWidth, transform.position.y, transform.position.z);
            leftPoint = new Vector3(center.x - horizontalMoveWidth, transform.position.y, transform.position.z);

            if (movingRight)
            {
                // Progress can pass 1 or drop below 0 by one step, because Vector3.Lerp clamps it;
                // the following update then flips direction. With moveSpeed 5 at 0.02 seconds per
                // frame, each pass takes 10 frames.
                if (lerp < 1.0f)
                {
                    lerp += moveSpeed * Time.deltaTime;
                }
                else
                {
                    movingRight = false;
                }
            }
            else
            {
                if (lerp > 0.0f)
                {
                    lerp -= moveSpeed * Time.deltaTime;
                }
                else
                {
                    movingRight = true;
                }
            }

            // The sway runs on the straight line between the two points.
            transform.position = Vector3.Lerp(leftPoint, rightPoint, lerp);
        }
    }
}
