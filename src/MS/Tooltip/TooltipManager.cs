/*
 * Shared tooltip popup that listens to the static Tooltip events while it is enabled. A show
 * without an override sets the text, plays the show effect if the popup is inactive, and places
 * the popup at the sender's point, at its parent's origin, or at the mouse. When the popup is
 * placed at the mouse, ManagedUpdate follows the mouse every tick. A hide only plays the hide
 * effect. The popup's active state is read here but never set.
 */
using MS.Manager;
using MS.Utility;
using TMPro;
using UnityEngine;

namespace MS.Tooltip
{
    [HelpURL("")]
    public class TooltipManager : ManagedUpdateSingleton<TooltipManager>
    {
        [SerializeField]
        private GameObject tooltipPopup;

        [SerializeField]
        private TMP_Text tooltipText;

        public Vector3 mouseOffset;

        [SerializeField]
        private FxPlayer showTooltipFx;

        [SerializeField]
        private FxPlayer hideTooltipFx;

        private bool showAtMouse;


        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed here and removed in OnDisable, so a disabled manager receives no events.
            Tooltip.OnHideTooltip += OnHideTooltip;
            Tooltip.OnShowTooltip += OnShowTooltip;
        }

        private void OnShowTooltip(object sender, Tooltip.OnShowTooltipEventArgs e)
        {
            if (e.hasOverride)
            {
                return;
            }

            ShowTooltip(e.tooltipMessage);
            // Stored for ManagedUpdate; a later show with showAtMouse false stops the following.
            showAtMouse = e.showAtMouse;
            if (e.popupPoint != null)
            {
                tooltipPopup.transform.position = e.popupPoint.transform.position;
            }

            else if (!showAtMouse)
            {
                // Without a popup point the popup returns to its parent's origin, unless it
                // follows the mouse: the show event comes every update and would undo that.
                tooltipPopup.transform.localPosition = Vector3.zero;
            }
        }

        private void OnHideTooltip(object sender, Tooltip.OnHideTooltipEventArgs e)
        {
            HideTooltip();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Tooltip.OnHideTooltip -= OnHideTooltip;
            Tooltip.OnShowTooltip -= OnShowTooltip;
        }

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (showAtMouse)
                tooltipPopup.transform.position = Input.mousePosition + mouseOffset;
        }

        public void ShowTooltip(string text)
        {
            // Guarded by the popup's state because Tooltip raises the show every update; without
            // this check the effect would restart every frame.
            if (!tooltipPopup.activeInHierarchy)
                showTooltipFx.Play();

            tooltipText.text = text;
            // Moves this object to the end of its siblings so it draws above them on a UI canvas.
            transform.SetAsLastSibling();

            Canvas.ForceUpdateCanvases();
        }

        public void HideTooltip()
        {
            if (tooltipPopup.activeInHierarchy)
                hideTooltipFx.Play();
        }
    }
}
