using UnityEngine;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class FollowFromScreenToWorldPosition : ManagedUpdateBehaviour
    {
        public Transform target;
        //If you need to do special flow you can inherit from this class,
        // but this is not final
        // if there is a better way do not inherit and propose a solution ;)
        public float z = 20.0f;

        public bool hardFollow;
        public float followSpeed = 10;
        public bool destroyWithNoTarget;

        private Camera _camera;
        private Camera Camera {
            get {
                if (_camera == null)
                {
                    _camera = Camera.main;
                }

                return _camera;
            }
            set
            {
                this._camera = value;
            }
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (target != null)
            {
                // The target's world x and y are treated as screen pixel coordinates, and the main
                // camera's z is used as the depth.
                Vector3 screenPosition = new Vector3() {
                    x = target.position.x,
                    y = target.position.y,
                    z = Camera.main.transform.position.z
                };

                var targetFixedPosition = Camera.ScreenToWorldPoint(screenPosition);
                // The converted point is negated on every axis before z is replaced, so only the
                // negated x and y carry through.
                targetFixedPosition = -targetFixedPosition;
                // The final depth always comes from the z field, never from the conversion.
                targetFixedPosition.z = z;

                if (hardFollow)
                {
                    transform.position = targetFixedPosition;
                    return;
                }

                // followSpeed is units per second.
                transform.position = Vector3.MoveTowards(transform.position, targetFixedPosition, followSpeed * Time.deltaTime);
            }
            else
            {
                // Destruction happens only when the target is missing, including a target
                // destroyed after being assigned.
                if (destroyWithNoTarget)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
