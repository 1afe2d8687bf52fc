/*
 * On each managed update, plays one FxPlayer from its list, picked at random or in turn.
 */
using MS.Manager;
using UnityEngine;

namespace MS.Utility
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class TimedFxPlayer : ManagedUpdateBehaviour
	{
		// =======================================================================
		public bool randomize;

		// -----------------------------------------------------------------------
		[SerializeField]
		private FxPlayer[] fxs;

		// -----------------------------------------------------------------------
		private int fxIndex;

		// =======================================================================
		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			// When playing in turn, the index advances before playing, so starting from 0 with 3
			// entries the order is 1, 2, 0. Either way, fxs needs at least one entry.
			if ( this.randomize )
			{
				this.fxIndex = UnityEngine.Random.Range( 0, this.fxs.Length );
			}
			else
			{
				// Increment the Fx index
				this.fxIndex = ++this.fxIndex % this.fxs.Length;
			}

			// Play the new burst
			this.fxs[this.fxIndex].Play();
		}
	}
}
