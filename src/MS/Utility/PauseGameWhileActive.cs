/*
 * Freezes game time while enabled by setting Time.timeScale to 0 on every managed update, then
 * sets it back to 1 shortly after the component is disabled.
 */
using MS.Manager;
using UnityEngine;

namespace MS.Utility
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class PauseGameWhileActive : ManagedUpdateBehaviour
	{
		// =======================================================================
		private void OnValidate()
		{
			// These update settings are forced each time the inspector validates the component, so
			// editor changes to these flags do not persist.
			this.update = true;
			this.updateTime = 0;

			this.lateUpdate = false;
			this.fixedUpdate = false;
		}

		// =======================================================================
		protected override void OnDisable()
		{
			base.OnDisable();

			// The restore runs 0.1 seconds later through DelayMethodCall and always writes 1, not
			// the scale that was in use before.
			Singleton<UpdateManager>.Instance.DelayMethodCall( 0.1f, this.Unpause, true );
		}

		// -----------------------------------------------------------------------
		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			Time.timeScale = 0;
		}

		// -----------------------------------------------------------------------
		private void Unpause()
		{
			Time.timeScale = 1;
		}
	}
}
