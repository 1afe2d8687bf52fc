/*
 * Runs each UnityActionContainer in array order when active is set; with active off, Execute
 * returns before touching the array.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class UnityActionExecuter
	{
		// =======================================================================
		public bool active;

		// -----------------------------------------------------------------------
		public UnityActionContainer[] actions;

		// =======================================================================
		public void Execute()
		{
			if ( !this.active )
			{
				return;
			}

			// Each container applies its own delay, so the order in which events fire depends on
			// the delays, not only on array order.
			for ( int i = 0; i < this.actions.Length; i++ )
			{
				this.actions[i].Execute();
			}
		}
	}
}
