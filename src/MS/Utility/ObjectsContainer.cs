/*
 * Sets a group of GameObjects active or inactive, with state choosing which, either at once or
 * after a delay through UpdateManager.
 */
using System;
using MS.Manager;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	[Serializable]
	public class ObjectsContainer
	{
		// =======================================================================
		private string Label
		{
			get
			{
				if ( this.state )
				{
					return "Objects To Activate";
				}
				else
				{
					return "Objects To Disable";
				}
			}
		}

		// =======================================================================
		public GameObject[] objects;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		public bool state;

		// =======================================================================
		public void Execute()
		{
			// Only a delay of exactly zero runs at once; any other delay is handed to
			// DelayMethodCall.
			if ( this.delay == 0 )
			{
				this.ToggleObjects();
			}
			else
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.ToggleObjects );
			}
		}

		// -----------------------------------------------------------------------
		private void ToggleObjects()
		{
			// state is read when this method runs, not when Execute was called.
			this.objects.ToggleGameObjects( this.state );
		}
	}
}
