/*
 * Each managed update, moves the Scrollbar on the same GameObject toward 0 by scrollSpeed per
 * second and stops once it reaches 0.
 */
using MS.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace MS.UI
{
    [HelpURL("")]
    public class AutomaticScrollbar : ManagedUpdateBehaviour
    {
        public float scrollSpeed = 2;

        private Scrollbar _scrollbar;

        private Scrollbar Scrollbar { get { if (_scrollbar == null) _scrollbar = GetComponent<Scrollbar>(); return _scrollbar; } set => _scrollbar = value; }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
            if (Scrollbar.value > 0)
            {
                Scrollbar.value -= scrollSpeed * Time.deltaTime;
                // The clamp catches overshoot from a long frame: for example, 0.01 - 2 × 0.02 =
                // -0.03 becomes 0.
                Scrollbar.value = Mathf.Clamp(Scrollbar.value, 0, 1);
            }
        }
    }
}
