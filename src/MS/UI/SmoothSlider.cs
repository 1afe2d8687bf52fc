/*
 * Eases the Slider on this object toward SliderValue, which other code sets, moving it by at most
 * sliderSpeed per second.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using MS.Manager;

	[HelpURL("")]
	public class SmoothSlider : ManagedUpdateBehaviour
	{
		public float sliderSpeed = 5;
		public float SliderValue { get; set; }
		Slider _slider;
		public Slider Slider
		{
			get
			{
				if (_slider == null)
				{
					_slider = GetComponent<Slider>();
				}
				return _slider;
			}
			set
			{
				_slider = value;
			}
		}

		float lastValue;
		bool isSliderUpdating;

		void OnValidate()
		{
			update = true;
			updateTime = 0;
			lateUpdate = false;
			fixedUpdate = false;
		}

		void Awake()
		{
			Slider = Slider;
		}

		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			if (Slider.value != SliderValue)
			{
				// With sliderSpeed 5 at 60 frames per second, each step is about 0.083, so going
				// from 0 to 1 takes 12 frames. MoveTowards never overshoots the target.
				Slider.value = Mathf.MoveTowards(Slider.value, SliderValue, sliderSpeed * Time.deltaTime);
			}
		}
	}
}
