/*
 * Jitters groups of Transforms around their starting world positions for a set time. ShakeFx
 * starts every Shake in its list. Each Shake runs a coroutine on the UpdateManager that waits out
 * its delay, records the start positions, and repeats out-and-back moves toward random offsets
 * until duration has passed. At the end it puts every object back.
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
	public class ShakeFx
	{
		// =======================================================================
		public Shake[] shakes;

		// =======================================================================
		public void Play()
		{
			// A null or empty list does nothing.
			if ( this.shakes.IsNullOrEmpty() )
			{
				return;
			}

			for ( int i = 0; i < this.shakes.Length; i++ )
			{
				this.shakes[i].Play();
			}
		}
	}

	// ===========================================================================
	[Serializable]
	public class Shake
	{
		// =======================================================================
		public string label = "Shake";

		// -----------------------------------------------------------------------
		public Transform[] objectsToShake;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		public float duration = 3f;

		// -----------------------------------------------------------------------
		public float effectSpeed = 30f;

		// -----------------------------------------------------------------------
		public Vector2 xStrenght;

		// -----------------------------------------------------------------------
		public Vector2 yStrenght;

		// -----------------------------------------------------------------------
		public Vector2 zStrenght;

		// =======================================================================
		public void Play()
		{
			Singleton<UpdateManager>.Instance.StartCoroutine( this.ShakeEffectRoutine() );
		}

		// -----------------------------------------------------------------------
		private IEnumerator ShakeEffectRoutine()
		{
			if ( this.delay > 0 )
			{
				yield return new WaitForSeconds( this.delay );
			}

			// Start positions are taken after the delay, so any movement during the delay becomes
			// the rest position.
			Vector3[] initialPositions = new Vector3[this.objectsToShake.Length];

			for ( int i = 0; i < this.objectsToShake.Length; i++ )
			{
				initialPositions[i] = this.objectsToShake[i].position;
			}

			float timeElapsed = 0;
			float startTime = Time.time;

			while ( timeElapsed < this.duration )
			{
				// Elapsed time is checked only between cycles, so the last out-and-back cycle can
				// end after duration.
				timeElapsed = Time.time - startTime;

				float lerp = 0;

				Vector3[] goals = new Vector3[this.objectsToShake.Length];

				// Each axis picks an offset between the x and y components of its strength vector;
				// for example, an xStrenght of (-0.1, 0.1) moves up to 0.1 units either way.
				for ( int i = 0; i < this.objectsToShake.Length; i++ )
				{
					// X
					float x = UnityEngine.Random.Range( initialPositions[i].x + this.xStrenght.x, initialPositions[i].x + this.xStrenght.y );

					// Y
					float y = UnityEngine.Random.Range( initialPositions[i].y + this.yStrenght.x, initialPositions[i].y + this.yStrenght.y );

					// Z
					float z = UnityEngine.Random.Range( initialPositions[i].z + this.zStrenght.x, initialPositions[i].z + this.zStrenght.y );

					Vector3 next = new Vector3( x, y, z );

					goals[i] = next;
				}

				// Go towards the goals
				while ( lerp < 1 )
				{
					// Example: effectSpeed 30 at a deltaTime of 1/60 adds 0.5 per frame, so
					// reaching the goal takes 2 frames and returning takes 2 more. lerp may
					// overshoot 1 or drop below 0, but Vector3.Lerp clamps t.
					lerp += this.effectSpeed * Time.deltaTime;

					for ( int i = 0; i < this.objectsToShake.Length; i++ )
					{
						this.objectsToShake[i].position = Vector3.Lerp( initialPositions[i], goals[i], lerp );
					}

					yield return null;
				}

				// Back to their original positions
				while ( lerp > 0 )
				{
					lerp -= this.effectSpeed * Time.deltaTime;

					for ( int i = 0; i < this.objectsToShake.Length; i++ )
					{
						this.objectsToShake[i].position = Vector3.Lerp( initialPositions[i], goals[i], lerp );
					}

					yield return null;
				}
			}

			for ( int i = 0; i < this.objectsToShake.Length; i++ )
			{
				// Restoring the exact start positions removes any offset left by the last step.
				this.objectsToShake[i].position = initialPositions[i];
			}
		}
	}
}
