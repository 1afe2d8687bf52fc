/*
 * Copies a VelocityTracker's linear and angular velocity into eight animator float parameters on
 * every ManagedUpdate call. For both movement and rotation it writes the overall speed plus the x,
 * y and z components.
 */
using MS.Manager;
using UnityEngine;

namespace MS.Utility
{
    [HelpURL("")]
    public class AnimateMovementSpeed : ManagedUpdateBehaviour
    {
        [SerializeField]
        private VelocityTracker velocityTracker;
        
        [SerializeField]
        private AnimatorFloatParameter speed;
        [SerializeField]
        private AnimatorFloatParameter speedX;
        [SerializeField]
        private AnimatorFloatParameter speedY;
        [SerializeField]
        private AnimatorFloatParameter speedZ;
        [SerializeField]
        private AnimatorFloatParameter rotationSpeed;
        [SerializeField]
        private AnimatorFloatParameter rotationSpeedX;
        [SerializeField]
        private AnimatorFloatParameter rotationSpeedY;
        [SerializeField]
        private AnimatorFloatParameter rotationSpeedZ;
        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // Each SetValue does nothing for a parameter whose parameterHash is 0, so any of the
            // eight can be left unused.
            speed.SetValue(velocityTracker.GetSpeed());
            speedX.SetValue(velocityTracker.Velocity.x);
            speedY.SetValue(velocityTracker.Velocity.y);
            speedZ.SetValue(velocityTracker.Velocity.z);

            // Rotation speed is the length of the angular velocity vector, e.g. (0, 3, 4) gives 5,
            // while linear speed comes from the tracker's GetSpeed.
            rotationSpeed.SetValue(velocityTracker.AngularVelocity.magnitude);
            rotationSpeedX.SetValue(velocityTracker.AngularVelocity.x);
            rotationSpeedY.SetValue(velocityTracker.AngularVelocity.y);
            rotationSpeedZ.SetValue(velocityTracker.AngularVelocity.z);
        }
    }
}
