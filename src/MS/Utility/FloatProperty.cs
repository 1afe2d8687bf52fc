/*
 * Holds a float clamped to min and max, mirrors it onto an optional SmoothSlider, and raises
 * events when a bound is hit or the value changes. Every write goes through the Value setter,
 * which SetToMin and SetToMax also use.
 */
using System;
using MS.UI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MS.Utility
{
	[Serializable]
	public class FloatProperty
	{
		// =======================================================================
		[Tooltip( "Optional slider to display the value in a slider" )]
		public SmoothSlider slider;

		// -----------------------------------------------------------------------
		public float min;

		// -----------------------------------------------------------------------
		public float max;

		// -----------------------------------------------------------------------
		private float _value;

		// =======================================================================
		public float Value
		{
			get
			{
				return this._value;
			}
			set
			{
				// The backing value starts at 0 and is clamped only once Value is first set.
				this._value = value;

				// The max test runs first, so if min is greater than max, a value at or above max
				// takes the max branch. Bound events fire on every set that lands at or beyond a
				// bound, even when the value was already there: setting 12 twice with max 10 fires
				// OnMaxValueReached twice.
				if ( this._value >= this.max )
				{
					this._value = this.max;

					if ( this.OnMaxValueReached != null )
					{
						this.OnMaxValueReached( this, EventArgs.Empty );
					}
				}
				else if ( this._value <= this.min )
				{
					this._value = this.min;

					if ( this.OnMinValueReached != null )
					{
						this.OnMinValueReached( this, EventArgs.Empty );
					}
				}

				this.SetSlider();

				// OnValueChanged fires after clamping and after the slider update, so handlers see
				// the final value.
				if ( this.OnValueChanged != null )
				{
					this.OnValueChanged( this, EventArgs.Empty );
				}
			}
		}

		// =======================================================================
		public event EventHandler OnMinValueReached;

		// -----------------------------------------------------------------------
		public event EventHandler OnMaxValueReached;

		//------------------------------------------------------------------------
		public event EventHandler OnValueChanged;

		// =======================================================================
		public void SetToMin()
		{
			this.Value = this.min;
		}

		// -----------------------------------------------------------------------
		public void SetToMax()
		{
			this.Value = this.max;
		}

		//------------------------------------------------------------------------
		public bool IsAtMax()
		{
			return this.Value >= this.max;
		}

		// -----------------------------------------------------------------------
		public bool IsAtMin()
		{
			return this.Value <= this.min;
		}

		// -----------------------------------------------------------------------
		private void SetSlider()
		{
			if ( this.slider != null )
			{
				// min and max are copied to the slider on every set, so changes to the bounds
				// reach the slider on the next set.
				this.slider.Slider.minValue = this.min;
				this.slider.Slider.maxValue = this.max;

				this.slider.SliderValue = this._value;
			}
		}
	}
}
