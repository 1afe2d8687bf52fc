/*
 * Moves the object along its own forward axis on every update at moveSpeed units per second, so a
 * value of 10 covers 10 units each second.
 */
using UnityEngine;

using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class ForwardMover : ManagedUpdateBehaviour
    {
        public float moveSpeed = 10;

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            transform.position += transform.forward * moveSpeed * Time.deltaTime;
        }
    }
}
