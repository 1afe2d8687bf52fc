/*
 * Copies sliderToClone's value onto the Slider on this object on every managed update.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using MS.Manager;

	[HelpURL("")]
	public class SliderClone : ManagedUpdateBehaviour
	{
		[SerializeField]
		Slider sliderToClone;
		Slider _slider;
		Slider Slider
		{
			get
			{
				if(_slider == null)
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

		void Awake()
		{
			// The self-assignment runs the getter, so the component is cached in Awake.
			Slider = Slider;
		}

		public override void ManagedUpdate()
		{
			base.ManagedUpdate();
			Slider.value = sliderToClone.value;
		}
	}
}
