/*
 * Times hovers and presses on a UI element and announces a tooltip through static events that
 * every instance shares. The pointer handlers only set flags, and ManagedUpdate turns those flags
 * into a show once the hover or press has lasted long enough. From then on it raises OnShowTooltip
 * every update for as long as the condition holds. Exiting or dragging hides the tooltip and
 * resets the timer.
 */
using MS.Manager;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MS.Tooltip
{
    [HelpURL("")]
    public class Tooltip : ManagedUpdateBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
    {
        public class OnShowTooltipEventArgs : EventArgs
        {
            public bool hasOverride;
            public string tooltipMessage;
            public bool showAtMouse;
            public Transform popupPoint;
        }
        public class OnHideTooltipEventArgs : EventArgs
        {

        }

        public bool IsPointerOver { get; set; }
        public bool IsPointerDown { get; set; }
        public bool IsDragging { get; set; }

        /// <summary>
        /// Static, so a single listener receives shows and hides from every instance.
        /// </summary>
        public static event EventHandler<OnShowTooltipEventArgs> OnShowTooltip;
        public static event EventHandler<OnHideTooltipEventArgs> OnHideTooltip;

        [SerializeField]
        private float hoverDurationToShow = 1.5f;
        [SerializeField]
        private float pointerDownDurationToShow = 1.5f;
        [Tooltip("Show the tooltip at the mouse position")]
        [SerializeField]
        private bool showAtMouse = true;
        [TextArea]
        public string tooltipMessage;
        [Tooltip("The tooltip will be set at this position")]
        [SerializeField]
        private Transform popupPoint;

        [Tooltip("A game object that will be used as a popup instead of the one in the tooltip manager")]
        [SerializeField]
        private GameObject overrideTooltipPopup;

        private float timeElapsedHovering;
        /// <summary>
        /// Reused on every raise, so its fields change on the next show.
        /// </summary>
        private OnShowTooltipEventArgs onShowTooltipEventArgs = new OnShowTooltipEventArgs();
        private OnHideTooltipEventArgs onHideTooltipEventArgs = new OnHideTooltipEventArgs();

        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            // Hover is checked first, so while IsPointerOver is set the hover duration decides
            // even if the pointer is also down. Both branches share one timer: with 1.5 seconds at
            // 60 fps, ShowToolTip fires from the 90th frame and then every frame.
            if (IsPointerOver && !IsDragging)
            {
                if (timeElapsedHovering < hoverDurationToShow)
                {
                    timeElapsedHovering += Time.deltaTime;
                }

                if (timeElapsedHovering >= hoverDurationToShow)
                {
                    ShowToolTip();
                }
            }

            else if (IsPointerDown && !IsDragging)
            {
                if (timeElapsedHovering < pointerDownDurationToShow)
                {
                    timeElapsedHovering += Time.deltaTime;
                }

                if (timeElapsedHovering >= pointerDownDurationToShow)
                {
                    ShowToolTip();
                }
            }
        }

        public void ShowToolTip()
        {
            if (overrideTooltipPopup != null)
            {
                overrideTooltipPopup.SetActive(true);
            }

            // Set on every show so that a listener can tell an override popup is already handling
            // the display.
            onShowTooltipEventArgs.hasOverride = overrideTooltipPopup != null;
            onShowTooltipEventArgs.tooltipMessage = tooltipMessage;
            onShowTooltipEventArgs.showAtMouse = showAtMouse;
            onShowTooltipEventArgs.popupPoint = popupPoint;

            OnShowTooltip?.Invoke(this, onShowTooltipEventArgs);
        }

        public void HideToolTip()
        {
            timeElapsedHovering = 0;

            if (overrideTooltipPopup != null)
            {
                overrideTooltipPopup.SetActive(false);
            }

            OnHideTooltip?.Invoke(this, onHideTooltipEventArgs);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            IsPointerOver = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            IsPointerOver = false;
            IsPointerDown = false;
            // Raises OnHideTooltip even if nothing was shown, so listeners must tolerate a hide
            // that has no matching show.
            HideToolTip();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Leaves the timer as it is; only HideToolTip resets it, so time accrued before the
            // release counts toward the next show.
            IsPointerDown = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            IsDragging = true;
            HideToolTip();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsPointerDown = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // If the drag ends over the element, the timer restarts from 0, so the tooltip needs
            // another full hover duration to reappear.
            IsDragging = false;
        }
    }
}
