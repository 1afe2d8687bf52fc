/*
 * Flips an on/off state when the Button on this object is clicked. The IsOn setter pushes the new
 * state to every SpriteSwap and, in play mode, plays the on or off effect. It does not compare
 * with the old value, so assigning the same value replays the effect.
 */
namespace MS.UI
{
	using UnityEngine;
	using MS.Utility;
	using UnityEngine.UI;

    [HelpURL("")]
	public class ToggleButton : MonoBehaviour
	{
		bool _isOn;
		public bool IsOn
		{
			get
			{
				return _isOn;
			}
			set
			{
				_isOn = value;

				for (int i = 0; i < spriteSwaps.Length; i++)
				{
					spriteSwaps[i].SetSprite(value);
				}

				// Outside play mode the setter only updates sprites and plays no effects.
				if (Application.isPlaying)
				{
					if(value == true)
					isOnFx.Play();
					else isOffFx.Play();
				}
			}
		}
		[SerializeField]
		SpriteSwap[] spriteSwaps;
		[SerializeField]
		FxPlayer isOnFx;
		[SerializeField]
		FxPlayer isOffFx;

		Button _button;
		Button Button
		{
			get
			{
				if(_button == null)
				{
					_button = GetComponent<Button>();
				}
				return _button;
			}
			set
			{
				_button = value;
			}
		}

		void OnEnable()
		{
			Button.onClick.AddListener(OnClick);
		}

		void OnClick()
		{
			IsOn = !IsOn;
		}

		void OnDisable()
		{
			Button.onClick.RemoveListener(OnClick);
		}

		[System.Serializable]
		public class SpriteSwap
		{
			public Image image;
			[SerializeField]
			Transform onMovePoint;
			[SerializeField]
			Transform offMovePoint;
			public Sprite onSprite;
			public Sprite offSprite;

			/// <summary>
			/// The move points are optional. When one is set, the image copies its world position
			/// and rotation and its local scale.
			/// </summary>
			public void SetSprite(bool isOn)
			{
				image.sprite = isOn ? onSprite : offSprite;

				if (isOn == true)
				{
					if (onMovePoint != null)
					{
						image.transform.position = onMovePoint.position;
						image.transform.rotation = onMovePoint.rotation;
						image.transform.localScale = onMovePoint.localScale;
					}
				}
				else
				{
					if (offMovePoint != null)
					{
						image.transform.position = offMovePoint.position;
						image.transform.rotation = offMovePoint.rotation;
						image.transform.localScale = offMovePoint.localScale;
					}
				}
			}
		}
	}
}
