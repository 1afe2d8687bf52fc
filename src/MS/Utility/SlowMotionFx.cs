/*
 * Slows or speeds up global game time for a while. SlowMotionFxs plays each SlowMotionFx in its
 * list. After an optional delay, each one sets Time.timeScale to slowMotionTime on a coroutine
 * hosted by the UpdateManager, then sets it back to 1 after duration.
 */
using System;
using System.Collections;
using MS.Manager;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class SlowMotionFxs
	{
		// =======================================================================
		public SlowMotionFx[] slowMotionFxs;

		// =======================================================================
		public void Play()
		{
			if ( this.slowMotionFxs.IsNullOrEmpty() )
			{
				return;
			}

			for ( int i = 0; i < this.slowMotionFxs.Length; i++ )
			{
				this.slowMotionFxs[i].Play();
			}
		}
	}

	// ===========================================================================
	[Serializable]
	public class SlowMotionFx
	{
		// =======================================================================
		public string label;

		// -----------------------------------------------------------------------
		public float duration = 1f;

		// -----------------------------------------------------------------------
		[Tooltip( "0 is stopped, 1 is normal, higher value can be used and will make the game faster" )]
		public float slowMotionTime = .3f;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		private Coroutine slowMotionRoutine;

		// =======================================================================
		public void Play()
		{
			if ( this.delay > 0 )
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.StartFx );
			}
			else
			{
				this.StartFx();
			}
		}

		// -----------------------------------------------------------------------
		private void StartFx()
		{
			// Replaying the same entry stops its running routine, so the duration restarts from
			// the new call and two routines of this entry never run at once.
			if ( this.slowMotionRoutine != null )
			{
				Singleton<UpdateManager>.Instance.StopCoroutine( this.slowMotionRoutine );
			}

			this.slowMotionRoutine = Singleton<UpdateManager>.Instance.StartCoroutine( this.SlowMotionFxRoutine() );
		}

		// -----------------------------------------------------------------------
		private IEnumerator SlowMotionFxRoutine()
		{
			Time.timeScale = this.slowMotionTime;

			// Wait before restoring time scale
			yield return new WaitForSecondsRealtime( this.duration );

			// The wait uses real time, so the scale just set does not affect it: slowMotionTime
			// 0.3 with duration 1 lasts one real second. The restore always writes 1, which ends
			// the effect of any other entry whose wait is still running.
			Time.timeScale = 1;
		}
	}
}
