/*
 * Exposes a Weight value computed from this object's Rigidbody mass, scale and gravity, in one of
 * two units chosen by weightType.
 */
using UnityEngine;

namespace MS.Utility
{
	[HelpURL( "https://docs.google.com/document/d/1UALsSByNUtpiJwzflX_D0fKEBmrYd7BoYZkFsHNiaF8/edit#heading=h.4uzh73k1uq9x" )]
	public class WeightCalculator : MonoBehaviour
	{
#pragma warning disable
		public enum WeightType { Lbs, Kg }
#pragma warning restore

		// =======================================================================
		public WeightType weightType;

		// -----------------------------------------------------------------------
		private Rigidbody _rigidBody;

		// -----------------------------------------------------------------------
		// ReSharper disable once MemberCanBePrivate.Global
		public float Weight
		{
			get
			{
				if ( this.Rigidbody == null )
				{
					return 0;
				}

				if ( this.weightType == WeightType.Kg )
				{
					// The value is mass times the length of the localScale vector times the
					// magnitude of gravity; for example, mass 2, scale (1,1,1) and gravity 9.81
					// give about 33.98.
					return this.Rigidbody.mass * this.transform.localScale.magnitude * Physics.gravity.magnitude;
				}
				else
				{
					// Dividing by 0.45359236, the number of kilograms in one pound, gives about
					// 74.92 for the same example.
					return this.Rigidbody.mass * this.transform.localScale.magnitude * Physics.gravity.magnitude / .45359236f;
				}
			}
		}

		// -----------------------------------------------------------------------
		private Rigidbody Rigidbody
		{
			get
			{
				// The Rigidbody is looked up on first use and cached; while none exists, the
				// lookup repeats on each access and Weight returns 0.
				if ( this._rigidBody == null )
				{
					this._rigidBody = this.GetComponent<Rigidbody>();
				}

				return this._rigidBody;
			}
			set
			{
				this._rigidBody = value;
			}
		}
	}
}
