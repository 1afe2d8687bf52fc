/*
 * Spins the object in local space on every update by rotationAxis times rotationSpeed degrees per
 * second. With the axis set to up and a speed of 2, it turns 2 degrees each second about y.
 */
using UnityEngine;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class Rotator : ManagedUpdateBehaviour
    {
        public Vector3 rotationAxis = Vector3.up;
        public float rotationSpeed = 2;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            transform.Rotate(rotationAxis * rotationSpeed * Time.deltaTime);
        }
    }
}
