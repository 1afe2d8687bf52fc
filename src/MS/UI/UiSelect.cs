/*
 * On enable, makes this object the EventSystem's selected object and registers it with
 * UiSelectionManager, which treats the newest registration as current. Disabling unregisters it.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using MS.Manager;

	[HelpURL("https://docs.example/manual#ui-select")]
	public class UiSelect : MonoBehaviour
	{
		EventSystem _eventSystem;
		EventSystem EventSystem
		{
			get
			{
				if(_eventSystem == null)
				{
					_eventSystem = EventSystem.current;
				}
				return _eventSystem;
			}
			set
			{
				_eventSystem = value;
			}
		}

		void OnEnable()
		{
			if (EventSystem == null)
			{
				// No EventSystem exists yet, so a coroutine polls once per frame and selects this
				// object as soon as one appears.
				StartCoroutine(WaitForEventSystem());
			}
			else
			{
				Select();
			}
		}

		void OnDisable()
		{
			UiSelectionManager.InstanceAvailable.RemoveSelection(this);
		}

		System.Collections.IEnumerator WaitForEventSystem()
		{
			while (EventSystem == null)
			{
				yield return null;
			}
			Select();
		}

		void Select()
		{
			EventSystem.SetSelectedGameObject(this.gameObject);
			UiSelectionManager.Instance.AddSelection(this);
		}
	}
}
