/*
 * Groups several FieldChanger entries so they can be played together. Play calls each one in array
 * order, and each applies its own delay and lerp.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class FieldChangers
	{
		// =======================================================================
		public FieldChanger[] fieldChangers;

		// =======================================================================
		public void Play()
		{
			for ( int i = 0; i < this.fieldChangers.Length; i++ )
			{
				this.fieldChangers[i].Play();
			}
		}
	}
}
