/*
 * Sets a public int, float or bool field on a chosen MonoBehaviour by name through reflection,
 * either in one step or, for numbers, interpolated over time. The IsIntField, IsFloatField and
 * IsBoolField probes look up the field by name on the behaviour's runtime type and compare its
 * type. These probes control both the inspector ShowIf expressions and the runtime branches in
 * LerpRoutine and SetValue. Play chooses between a delayed set, a lerp coroutine hosted on the
 * UpdateManager and an immediate set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MS.Manager;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

namespace MS.Utility
{
	[Serializable, InlineProperty]
	public class FieldChanger
	{
		// =======================================================================
		private bool IsIntField
		{
			get
			{
				// Each probe returns false for a missing behaviour, a blank name or a name with no
				// public field, so none of the value branches run in those cases.
				if ( this.behaviour == null )
				{
					return false;
				}

				if ( this.field.IsNullOrWhitespace() )
				{
					return false;
				}

				// GetField(string) finds only public fields, and the lookup is repeated on every
				// access instead of being cached.
				FieldInfo field = this.behaviour.GetType().GetField( this.field );
				if ( field == null )
				{
					return false;
				}
				else
				{
					return field.FieldType == typeof(int);
				}
			}
		}

		// -----------------------------------------------------------------------
		private bool IsFloatField
		{
			get
			{
				if ( this.behaviour == null )
				{
					return false;
				}

				if ( this.field.IsNullOrWhitespace() )
				{
					return false;
				}

				FieldInfo field = this.behaviour.GetType().GetField( this.field );
				if ( field == null )
				{
					return false;
				}
				else
				{
					return field.FieldType == typeof(float);
				}
			}
		}

		// -----------------------------------------------------------------------
		private bool IsBoolField
		{
			get
			{
				if ( this.behaviour == null )
				{
					return false;
				}

				if ( this.field.IsNullOrWhitespace() )
				{
					return false;
				}

				FieldInfo field = this.behaviour.GetType().GetField( this.field );
				if ( field == null )
				{
					return false;
				}
				else
				{
					return field.FieldType == typeof(bool);
				}
			}
		}

		// -----------------------------------------------------------------------
		private List<string> Fields
		{
			get
			{
				if ( this.behaviour != null )
				{
					// Lists the names of all public fields of the runtime type, of any type, not
					// only int, float and bool.
					List<FieldInfo> fields = this.behaviour.GetType().GetFields().ToList();
					List<string> fieldNames = new List<string>();

					for ( int i = 0; i < fields.Count; i++ )
					{
						fieldNames.Add( fields[i].Name );
					}

					return fieldNames;
				}

				// With no behaviour, an empty list is returned, not null.
				return new List<string>();
			}
		}

		// =======================================================================
		public MonoBehaviour behaviour;

		// -----------------------------------------------------------------------
		public float delay;

		// -----------------------------------------------------------------------
		[ShowIf( "@IsBoolField==false" )]
		public bool lerp;

		// -----------------------------------------------------------------------
		[ShowIf( "@lerp==true && (IsIntField==true || IsFloatField==true)" )]
		public float duration = 1f;

		// -----------------------------------------------------------------------
		public string field;

		// -----------------------------------------------------------------------
		[ShowIf( "@IsIntField==true" )]
		public int intValue;

		// -----------------------------------------------------------------------
		[ShowIf( "@IsBoolField==true" )]
		public bool boolValue;

		// -----------------------------------------------------------------------
		[ShowIf( "@IsFloatField==true" )]
		public float floatValue;

		// =======================================================================
		public void Play()
		{
			// Nothing happens without a behaviour and a non-blank field name.
			if ( this.behaviour == null || this.field.IsNullOrWhitespace() )
			{
				return;
			}

			if ( this.delay > 0 )
			{
				// With a positive delay, SetValue sets the value in one step; the lerp path runs
				// only when the delay is zero or less.
				Singleton<UpdateManager>.Instance.DelayMethodCall( this.delay, this.SetValue );
			}
			else
			{
				if ( this.lerp )
				{
					// FieldChanger is not a MonoBehaviour, so the coroutine runs on the
					// UpdateManager instance.
					Singleton<UpdateManager>.Instance.StartCoroutine( this.LerpRoutine() );
				}
				else
				{
					this.SetValue();
				}
			}
		}

		// -----------------------------------------------------------------------
		private IEnumerator LerpRoutine()
		{
			float lerp = 0;

			if ( this.IsBoolField )
			{
				// Bools cannot be interpolated, so they are set at once.
				this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, this.boolValue );
			}
			else if ( this.IsIntField )
			{
				// The start value is captured once, so each frame interpolates from it and not
				// from the last value written.
				int initialValue = (int)this.behaviour.GetType().GetField( this.field ).GetValue( this.behaviour );

				while ( lerp < 1 )
				{
					// Example: from 0 to 10 with duration 1 and deltaTime 0.3, the routine writes
					// 3, 6 and 9. Then lerp reaches 1.2, Mathf.Lerp clamps it to give 10, and the
					// loop ends.
					lerp += Time.deltaTime / this.duration;

					// The float result is rounded to an int, since reflection does not convert a
					// boxed float for an int field.
					this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, Mathf.RoundToInt( Mathf.Lerp( initialValue, this.intValue, lerp ) ) );

					yield return null;
				}
			}
			else if ( this.IsFloatField )
			{
				// The unboxing cast needs the field to be exactly float, which IsFloatField has
				// just confirmed.
				float initialValue = (float)this.behaviour.GetType().GetField( this.field ).GetValue( this.behaviour );

				while ( lerp < 1 )
				{
					lerp += Time.deltaTime / this.duration;

					this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, Mathf.Lerp( initialValue, this.floatValue, lerp ) );

					yield return null;
				}
			}
		}

		// -----------------------------------------------------------------------
		private void SetValue()
		{
			// The checks run in bool, int, float order, and a field of any other type is left
			// unchanged.
			if ( this.IsBoolField )
			{
				this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, this.boolValue );
			}
			else if ( this.IsIntField )
			{
				this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, this.intValue );
			}
			else if ( this.IsFloatField )
			{
				this.behaviour.GetType().GetField( this.field ).SetValue( this.behaviour, this.floatValue );
			}
		}
	}
}
