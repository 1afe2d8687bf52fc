/*
 * Plays every ParticleEmitter in the list in order. A null or empty list does nothing, and each
 * emitter applies its own delay.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class ParticlesEmitters
	{
		// =======================================================================
		public ParticleEmitter[] particleEmitters;

		// =======================================================================
		public void Play()
		{
			if ( this.particleEmitters.IsNullOrEmpty() )
			{
				return;
			}

			for ( int i = 0; i < this.particleEmitters.Length; i++ )
			{
				this.particleEmitters[i].Play();
			}
		}
	}
}
