/*
 * Plays one FxPlayer each time the component becomes enabled and another each time it becomes
 * disabled, so toggling the object or the component replays them.
 */
using UnityEngine;

namespace MS.Utility
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class OnEnableFx : MonoBehaviour
	{
		// =======================================================================
		[SerializeField]
		private FxPlayer enableFx;

		// -----------------------------------------------------------------------
		[SerializeField]
		private FxPlayer disableFx;

		// =======================================================================
		private void OnEnable()
		{
			// OnEnable also runs on the first activation, so enableFx plays at spawn too.
			this.enableFx.Play();
		}

		// -----------------------------------------------------------------------
		private void OnDisable()
		{
			this.disableFx.Play();
		}
	}
}
