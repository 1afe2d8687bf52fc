/*
 * Plays one clip from a list, through the SoundManager singleton or a given AudioSource, either at
 * once or after a delay. Play chooses the clip index, at random when playRandom is set, and
 * PlayDirect plays that clip and then advances the index.
 */
using System;
using MS.Manager;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class SoundPlayer
	{
		// =======================================================================
		public bool useSoundManager = true;

		// -----------------------------------------------------------------------
		[Range( 0, 1 )]
		public float volume = 1;

		// -----------------------------------------------------------------------
		[Tooltip( "If this is true only 1 random animation state will play" )]
		public bool playRandom = true;

		// -----------------------------------------------------------------------
		public AudioSource audioSource;

		// -----------------------------------------------------------------------
		public AudioClip[] sounds;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		private int soundIndex;

		// -----------------------------------------------------------------------
		private bool MultipleSounds
		{
			get
			{
				if ( this.sounds.IsNullOrEmpty() )
				{
					return false;
				}

				return this.sounds.Length > 1;
			}
		}

		// =======================================================================
		public void Play()
		{
			if ( this.playRandom )
			{
				// Random.Range with int bounds excludes the upper bound, so the pick is a valid
				// index.
				this.soundIndex = UnityEngine.Random.Range( 0, this.sounds.Length );
			}

			if ( this.delay > 0 )
			{
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.PlayDirect );
			}
			else
			{
				this.PlayDirect();
			}
		}

		// -----------------------------------------------------------------------
		public void PlayDirect()
		{
			// Calling this directly skips both the delay and the random pick and plays the current
			// index.
			if ( this.useSoundManager )
			{
				if ( this.sounds.IsNullOrEmpty() )
				{
					return;
				}

				Singleton<SoundManager>.Instance.PlayOneShot( this.sounds[this.soundIndex], this.volume );

				if ( this.MultipleSounds )
				{
					// With more than one clip, the index steps forward and wraps: with playRandom
					// off, 3 clips play 0, 1, 2, 0; with it on, the next Play overwrites this
					// step.
					this.soundIndex = ++this.soundIndex % this.sounds.Length;
				}
			}
			else
			{
				// The AudioSource path also needs a source; if anything is missing, the call does
				// nothing.
				if ( this.audioSource == null || this.sounds.IsNullOrEmpty() )
				{
					return;
				}

				this.audioSource.PlayOneShot( this.sounds[this.soundIndex], this.volume );

				if ( this.MultipleSounds )
				{
					this.soundIndex = ++this.soundIndex % this.sounds.Length;
				}
			}
		}
	}
}
