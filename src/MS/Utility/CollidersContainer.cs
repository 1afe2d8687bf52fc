/*
 * Enables or disables a set of 3D or 2D colliders, chosen by use2d, either at once or after a
 * delay through UpdateManager. Execute decides when this happens, and ToggleColliders applies
 * state to every collider in the selected array.
 */
using System;
using MS.Manager;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class CollidersContainer
	{
		// =======================================================================
		private string Label
		{
			get
			{
				// The label text depends on both flags; state true means the colliders get
				// enabled.
				if ( this.state )
				{
					if ( this.use2d )
					{
						return "Colliders 2D To Activate";
					}
					else
					{
						return "Colliders To Activate";
					}
				}
				else
				{
					if ( this.use2d )
					{
						return "Colliders 2D To Disable";
					}
					else
					{
						return "Colliders To Disable";
					}
				}
			}
		}

		// -----------------------------------------------------------------------
		public bool use2d;

		// -----------------------------------------------------------------------
		[ShowIf( "@use2d==false" )]
		public Collider [] colliders;

		// -----------------------------------------------------------------------
		[ShowIf( "@use2d==true" )]
		public Collider2D [] colliders2d;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		public bool state;

		// =======================================================================
		public void Execute()
		{
			if ( this.use2d )
			{
				// Only the array selected by use2d is checked, and a null or empty one makes
				// Execute do nothing.
				if ( this.colliders2d.IsNullOrEmpty() )
				{
					return;
				}
			}
			else if ( this.colliders.IsNullOrEmpty() )
			{
				return;
			}

			// Only a delay of exactly zero runs at once; any other value, negative included, goes
			// to DelayMethodCall.
			if ( this.delay == 0 )
			{
				this.ToggleColliders();
			}
			else
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.ToggleColliders );
			}
		}

		// -----------------------------------------------------------------------
		private void ToggleColliders()
		{
			// state is read when this method runs, so after a delay any change made to state in
			// the meantime is what gets applied.
			if ( this.use2d )
			{
				for ( int i = 0; i < this.colliders2d.Length; i++ )
				{
					this.colliders2d[  i].enabled = this.state;
				}
			}
			else
			{
				for ( int i = 0; i < this.colliders.Length; i++ )
				{
					this.colliders[  i].enabled = this.state;
				}
			}
		}
	}
}
