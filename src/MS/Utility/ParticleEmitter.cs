/*
 * Triggers one ParticleSystem, either at once or after a delay through UpdateManager, as a fixed
 * burst or by starting the system.
 */
using System;
using MS.Manager;
using UnityEngine;

namespace MS.Utility
{
	[Serializable]
	public class ParticleEmitter
	{
		// =======================================================================
		public ParticleSystem particleSystem;

		// -----------------------------------------------------------------------
		[Tooltip( "If off the particle will just play, otherwise it will emit the set number of particles" )]
		public bool emitAmount = true;

		// -----------------------------------------------------------------------
		public int quantityToEmit = 1;

		// -----------------------------------------------------------------------
		public float delay;

		// =======================================================================
		public void Play()
		{
			// Only a delay of exactly zero skips the DelayMethodCall route.
			if ( this.delay == 0 )
			{
				this.Emit();
			}
			else
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.Emit );
			}
		}

		// -----------------------------------------------------------------------
		private void Emit()
		{
			// Emit(quantityToEmit) creates that many particles at once, for example 5 for a burst
			// of 5. When emitAmount is off, Play starts the system with its own emission settings
			// instead.
			if ( this.emitAmount )
			{
				this.particleSystem.Emit( this.quantityToEmit );
			}
			else
			{
				this.particleSystem.Play();
			}
		}
	}
}
