/*
 * Keeps sibling order in step with focus. Enabling or clicking a panel moves it to the last
 * sibling, where UiManager.CloseFocusPanel looks for it. Close plays the close effect and moves
 * the panel to the first sibling.
 */
namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using MS.Utility;

	[HelpURL("")]
	public class UiPanel : MonoBehaviour, IPointerDownHandler
	{
		[Tooltip("This will immediately disable the panel on close, otherwise only the close fx is played")]
		[SerializeField]
		bool disableOnClose = true;
		[SerializeField]
		FxPlayer openFx;
		[SerializeField]
		FxPlayer closeFx;
		UiManager _uiManager;
		UiManager UiManager
		{
			get
			{
				if(_uiManager == null)
				{
					_uiManager = GetComponentInParent<UiManager>();
				}
				return _uiManager;
			}
			set
			{
				_uiManager = value;
			}
		}

        void OnEnable()
        {
			Open();
        }

        public void Open()
		{
			openFx.Play();
			Focus();
		}

		public void Focus()
		{
			transform.SetAsLastSibling();
		}

		public void Close()
		{
			closeFx.Play();
			// With disableOnClose off, the panel stays active and only drops to the back after its
			// effect starts.
			if(disableOnClose) gameObject.SetActive(false);
			transform.SetAsFirstSibling();
		}

        public void OnPointerDown(PointerEventData eventData)
        {
            Focus();
        }
    }
}
