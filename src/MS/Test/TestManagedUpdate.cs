/*
 * Managed counterpart of those empty components: it registers with UpdateManager according to its
 * flags, and each override only calls the base, which resets the timers.
 */
using MS.Manager;
using UnityEngine;

namespace MS.Test
{
    [HelpURL("")]
    public class TestManagedUpdate : ManagedUpdateBehaviour
    {
        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
        }

        public override void ManagedFixedUpdate()
        {
            base.ManagedFixedUpdate();
        }

        public override void ManagedLateUpdate()
        {
            base.ManagedLateUpdate();
        }
    }
}
