/*
 * Singleton that keeps the UI selection from being lost. UiSelect objects register and unregister
 * themselves, and the newest registration becomes current. Each managed update remembers the last
 * non-null selected object and restores it when the selection is cleared. It falls back to current
 * when the selected object is inactive.
 */
namespace MS.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using MS.Manager;
	using Sirenix.Utilities;

    [HelpURL("https://docs.example/manual#ui-selection-manager")]
	public class UiSelectionManager : ManagedUpdateSingleton<UiSelectionManager>
	{
		List<UiSelect> uiSelects = new List<UiSelect>();
		UiSelect current;
		EventSystem _eventSystem;
		GameObject lastSelection;
		EventSystem EventSystem
		{
			get
			{
				if (_eventSystem == null)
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

		/// <summary>
		/// Reads Instance once, after the first scene has loaded, and logs the result.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		static void OnInitialize()
		{
			Debug.Log("Created " + Instance);
		}

		public override void ManagedUpdate()
		{
			base.ManagedUpdate();

			if (EventSystem != null)
			{
				// For example, selecting A stores A. Clicking empty space clears the selection,
				// and the next update selects A again.
				if (EventSystem.currentSelectedGameObject != null && EventSystem.currentSelectedGameObject != lastSelection)
				{
					lastSelection = EventSystem.currentSelectedGameObject;
				}
				else if (EventSystem.currentSelectedGameObject == null && lastSelection != null)
				{
					EventSystem.SetSelectedGameObject(lastSelection);
				}

				// This check runs even after the restore above, so a remembered object that has
				// since been deactivated is replaced by current.
				if (current != null && EventSystem.currentSelectedGameObject != null && EventSystem.currentSelectedGameObject.activeInHierarchy == false)
				{
					EventSystem.SetSelectedGameObject(current.gameObject);
				}
			}
		}

        public void RemoveSelection(UiSelect uiSelect)
		{
			if (uiSelects.Contains(uiSelect))
			{
				uiSelects.Remove(uiSelect);
				// When the current entry is removed, the newest remaining one takes over. If none
				// remain, current is cleared.
				if (uiSelect == current)
				{
					int lastSelected = uiSelects.Count - 1;
					if (lastSelected < 0)
					{
						lastSelected = 0;
					}
					if (uiSelects.IsNullOrEmpty() == false)
					{
						current = uiSelects[lastSelected];
					}
					else
					{
						current = null;
					}
				}
			}
		}

        public void AddSelection(UiSelect uiSelect)
		{
			// A UiSelect that is already listed is ignored and does not become current again.
			if (uiSelects.Contains(uiSelect) == false)
			{
				uiSelects.Add(uiSelect);
				current = uiSelect;
			}
		}
	}
}
