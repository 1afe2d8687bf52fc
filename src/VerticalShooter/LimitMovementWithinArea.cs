/*
 * Keeps this object inside the collider found by tag. On each managed update, a position outside
 * that collider's bounds is moved to the nearest point on them.
 */
using MS;
using UnityEngine;

namespace VerticalShooter
{
    [HelpURL(RSE.ExternalLinks.unityDocumentation + "SimpleMovementPattern")]
    public class LimitMovementWithinArea : MS.Manager.ManagedUpdateBehaviour
    {
        [SerializeField]
        private TagPicker playAreaTag;
        private Collider playerArea;


        /// <summary>
        /// Runs in the editor and sets the manager flags so that only the regular update drives
        /// this component.
        /// </summary>
        private void OnValidate()
        {
            this.update = true;
            this.lateUpdate = false;
            this.fixedUpdate = false;
        }


        private void Awake()
        {
            // Needs an active object with this tag, carrying a Collider, to exist when Awake runs.
            this.playerArea = GameObject.FindGameObjectWithTag(this.playAreaTag.tag).GetComponent<Collider>();
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // Collider.bounds is a world-space axis-aligned box. A rotated or round area is
            // therefore clamped to its enclosing box, not to its actual shape.
            if (!this.playerArea.bounds.Contains(transform.position))
            {
                transform.position = this.playerArea.ClosestPointOnBounds(transform.position);
            }
        }
    }
}
