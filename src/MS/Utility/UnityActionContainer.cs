/*
 * Invokes one UnityEvent, either immediately or after a delay through UpdateManager.
 */
using System;
using MS.Manager;
using UnityEngine.Events;

namespace MS.Utility
{
	[Serializable]
	public class UnityActionContainer
	{
		// =======================================================================
		public float delay;

		// -----------------------------------------------------------------------
		public UnityEvent action;

		// =======================================================================
		public void Execute()
		{
			// Only a delay of exactly zero invokes at once; any other delay goes to
			// DelayMethodCall, which later calls ExecuteAction.
			if ( this.delay == 0 )
			{
				this.ExecuteAction();
			}
			else
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.ExecuteAction );
			}
		}

		// -----------------------------------------------------------------------
		private void ExecuteAction()
		{
			this.action.Invoke();
		}
	}
}
