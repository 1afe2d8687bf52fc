/*
 * Aims one local axis of the object at a target on each update. While no target is set, it can
 * search for one by tag. A found target is only stored in that update, so the aiming starts on the
 * following one.
 */
using UnityEngine;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class FaceTarget : ManagedUpdateBehaviour
    {
        public Transform target;

        public bool findTargetByTag;
        public TagPicker targetTag;

        enum Direction
        {
            Forward,
            Up,
            Right
        }
        [SerializeField]
        Direction directionToFace;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (target != null)
            {
                var targetDirection = target.position - transform.position;

                // Assigning a vector to forward, right or up rotates the object so that axis
                // points along the vector, and the other axes turn with it.
                switch (directionToFace)
                {
                    case Direction.Forward:
                        transform.forward = targetDirection;
                        break;
                    case Direction.Right:
                        transform.right = targetDirection;
                        break;
                    case Direction.Up:
                        transform.up = targetDirection;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // While the target is missing, including after it has been destroyed, the tag
                // search repeats on every update until a match appears.
                if (findTargetByTag)
                {
                    var foundTarget = GameObject.FindGameObjectWithTag(targetTag.tag);
                    if (foundTarget != null)
                    {
                        target = foundTarget.transform;
                    }
                }
            }
        }
    }
}
