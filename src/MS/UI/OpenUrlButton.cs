/*
 * Opens the serialized url through Application.OpenURL when the Button on this object is clicked.
 * The listener is added on enable and removed on disable, so re-enabling never stacks listeners.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	[HelpURL("")]
	public class OpenUrlButton : MonoBehaviour
	{
		[SerializeField]
		string url;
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
			Application.OpenURL(url);
		}

		void OnDisable()
		{
			Button.onClick.RemoveListener(OnClick);
		}
	}
}
