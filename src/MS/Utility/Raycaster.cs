/*
 * Casts a ray forward from this transform on each managed fixed update and keeps the latest result
 * in Hit for other code to read. Gizmos draw the ray green when the last cast hit a collider and
 * red otherwise.
 */
using MS.Manager;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	public class Raycaster : ManagedUpdateBehaviour
	{
		// =======================================================================
		public RaycastHit Hit { get; private set; }

		// =======================================================================
		[SerializeField]
		private float rayLength = 2;

		// -----------------------------------------------------------------------
		[SerializeField]
		private LayerMask layersToHit;

		// -----------------------------------------------------------------------
		[SerializeField]
		private QueryTriggerInteraction triggerInteraction;

		// =======================================================================
		private void OnValidate()
		{
			// Only the fixed-update callback is turned on, so the ray is cast once per physics
			// step.
			this.update = false;
			this.fixedUpdate = true;
			this.lateUpdate = false;
		}

		// -----------------------------------------------------------------------
		private void Awake()
		{
			// OnValidate runs only in the editor; a Raycaster added at runtime needs the same flags.
			this.OnValidate();
		}

		// -----------------------------------------------------------------------
		private void OnDrawGizmos()
		{
			// Before the first cast and after a miss, Hit is a default RaycastHit with a null
			// collider, so the gizmo is red, as it also is in edit mode.
			if ( this.Hit.collider != null )
			{
				Gizmos.color = Color.green;
			}
			else
			{
				Gizmos.color = Color.red;
			}

			Gizmos.DrawLine( this.transform.position, this.transform.position + ( this.transform.forward * this.rayLength ) ); 
			Gizmos.DrawWireSphere( this.transform.position + ( this.transform.forward * this.rayLength ), 0.05f );
		}

		// -----------------------------------------------------------------------
		public override void ManagedFixedUpdate()
		{
			base.ManagedFixedUpdate();

			// On a miss, hit keeps its default value and still replaces the previous Hit.
			// layersToHit filters which layers count, and triggerInteraction decides whether
			// trigger colliders count.
			Physics.Raycast( this.transform.position, this.transform.forward, out RaycastHit hit, this.rayLength, this.layersToHit, this.triggerInteraction );

			this.Hit = hit;
		}
	}
}
