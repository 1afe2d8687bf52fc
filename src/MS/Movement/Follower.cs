/*
 * Keeps the object on a target transform each update, either snapping to it or closing in at a
 * fixed rate, and optionally matches its rotation too. Nothing happens while the target is null.
 */
using UnityEngine;
using MS.Manager;

using MS.Utility;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class Follower : ManagedUpdateBehaviour
    {
        public Transform target;
        public bool hardFollow = true;
        public float followSpeed = 10;
        public bool followRotation;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (target == null)
            {
                return;
            }

            if (hardFollow)
            {
                transform.position = target.position;

                if (followRotation)
                {
                    transform.rotation = target.rotation;
                }

                return;
            }


            // followSpeed drives both moves. A value of 10 means 10 units per second of travel
            // here and 10 degrees per second of turning below.
            transform.position = Vector3.MoveTowards(transform.position, target.position, followSpeed * Time.deltaTime);

            if (followRotation)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, target.rotation, followSpeed * Time.deltaTime);
            }
        }
    }
}
