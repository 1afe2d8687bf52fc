/*
 * Serializable rumble settings: an active flag and a delay, plus the nested RumbleMotor type,
 * which pairs a vibration AnimationCurve with its own delay.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	[Serializable]
	public class RumbleEffect
	{
#pragma warning disable
		// ReSharper disable once UnassignedField.Global
		// ReSharper disable once MemberCanBePrivate.Global
		[Serializable, HideReferenceObjectPicker]
		public class RumbleMotor
		{
			public AnimationCurve vibration;

			public float delay;
		}
#pragma warning restore

		// =======================================================================
		public bool active;

		// -----------------------------------------------------------------------
		public float delay;

		// =======================================================================
		public void Play()
		{
		}
	}
}
