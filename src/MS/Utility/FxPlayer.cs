/*
 * Bundles many kinds of effect so that one Play call triggers them all: animations, sounds,
 * spawning, particles, rumble, Unity events, field changes, slow motion, animator layers and
 * parameters, shake, and toggles for objects, colliders and behaviours. Each member handles its
 * own delay and empty cases, so those settings, more than the call order, decide when an effect
 * actually shows.
 */
using System;
using MS.SpawnSystem;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class FxPlayer
	{
		// =======================================================================
		public AnimatorPlayer animations;

		// -----------------------------------------------------------------------
		public AnimatorLayers animatorLayers;

		// -----------------------------------------------------------------------
		public AnimatorParametersSets animatorParameters;

		// -----------------------------------------------------------------------
		public SoundPlayer sounds;

		// -----------------------------------------------------------------------
		public ParticlesEmitters particles;

		// -----------------------------------------------------------------------
		public RumbleEffect rumble;

		// -----------------------------------------------------------------------
		public ObjectsSpawner spawner;

		// -----------------------------------------------------------------------
		public ObjectsActivator objectsActivator;

		// -----------------------------------------------------------------------
		public CollidersActivator collidersActivator;

		// -----------------------------------------------------------------------
		public BehavioursActivator behavioursActivator;

		// -----------------------------------------------------------------------
		public UnityActionExecuter unityEvents;

		// -----------------------------------------------------------------------
		public FieldChangers fieldChangers;

		// -----------------------------------------------------------------------
		public SlowMotionFxs slowMotion;

		// -----------------------------------------------------------------------
		public ShakeFx shake;

		// =======================================================================
		public void Play()
		{
			// None of the calls are guarded, so every member must be non-null when Play runs. The
			// order is fixed: effects with zero delay fire within this call in the listed
			// sequence, so, for example, slow motion changes Time.timeScale before the shake
			// coroutine starts.
			this.animations.Play();
			this.sounds.Play();
			this.spawner.Spawn();
			this.particles.Play();
			this.rumble.Play();
			this.unityEvents.Execute();
			this.fieldChangers.Play();
			this.slowMotion.Play();
			this.animatorLayers.Play();
			this.shake.Play();
			this.animatorParameters.Execute();
			this.objectsActivator.Execute();
			this.collidersActivator.Execute();
			this.behavioursActivator.Execute();
		}
	}
}
