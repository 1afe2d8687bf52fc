namespace MS.UI
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using MS.Manager;

	[HelpURL("")]
	public class UiManager : ManagedUpdateBehaviour
	{
		[Tooltip("An optional UI panel that is opened by pressing cancel when all other panels are disabled")]
		[SerializeField]
		UiPanel panelToOpenOnLastCancel;

        void OnValidate()
        {
			UiPanelsConsistencyCheck();
		}
		
		void Awake()
		{
			UiPanelsConsistencyCheck();
		}

		public override void ManagedUpdate()
		{
			base.ManagedUpdate();
		}

		public void CloseFocusPanel()
		{
			// The last child is taken as the focused panel, because UiPanel.Focus moves panels to
			// the end of the list and UiPanel.Close moves them to the start. This throws when there
			// are no children.
			var focusPanel = transform.GetChild(transform.childCount - 1).GetComponent<UiPanel>();

			// An inactive last child means no panel is open, so cancel opens the fallback panel if
			// one is set.
			if (focusPanel.gameObject.activeInHierarchy)
			{
				focusPanel.Close();
			}
			else
			{
				if(panelToOpenOnLastCancel != null)
				{
					panelToOpenOnLastCancel.gameObject.SetActive(true);
				}
			}
		}

		public void OpenPanel(UiPanel uiPanel)
		{
			uiPanel.gameObject.SetActive(true);
			uiPanel.Focus();
		}

		/// <summary>
		/// Makes sure every child has a UiPanel, which CloseFocusPanel depends on.
		/// </summary>
		void UiPanelsConsistencyCheck()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).GetComponent<UiPanel>() == null)
				{
					transform.GetChild(i).gameObject.AddComponent<UiPanel>();
				}
			}
		}
	}
}
