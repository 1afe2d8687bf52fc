/*
 * Turns on the SelectionHighlight's selected state each time this object is enabled.
 * RequireComponent keeps that component present, and the property fetches it on first use.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(SelectionHighlight))]
	[HelpURL("")]
	public class OnEnableHighlight : MonoBehaviour
	{
		SelectionHighlight _selectionHighlight;
		public SelectionHighlight SelectionHighlight
		{
			get
			{
				if (_selectionHighlight == null)
				{
					_selectionHighlight = GetComponent<SelectionHighlight>();
				}
				return _selectionHighlight;
			}
			private set
			{
				_selectionHighlight = value;
			}
		}

		void OnEnable()
		{
			SelectionHighlight.ToggleSelect(true);
		}
	}
}
