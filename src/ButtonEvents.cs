/*
 * Tracks press and drag state for the Button on the same object and passes pointer down and
 * pointer up on to serialized UnityEvents. Pointer down plays the JumpInJumpOut Hide animation,
 * and pointer up or drag end plays Show. IsPlayingJumpAnimation is set when an animation starts
 * and cleared in its completion callback. Press events are ignored while the Button is disabled or
 * non-interactable, but drag events do not check the Button.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEvents : MonoBehaviour,
    IPointerDownHandler,
    IPointerUpHandler,
    IBeginDragHandler,
    IEndDragHandler
{
    public UnityEvent<PointerEventData> onPointerDown;
    public UnityEvent<PointerEventData> onPointerUp;

    private Button _button;

    private Button Button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            return _button;
        }
        set { _button = value; }
    }
    
    public Boolean IsClicked { get; private set; }
    public Boolean IsDragged { get; private set; }
    public Boolean IsPlayingJumpAnimation { get; private set; }

    private DorbeVia.UI.JumpInJumpOut _jumpInJumpOut;
    
    private DorbeVia.UI.JumpInJumpOut JumpInJumpOut
    {
        get
        {
            if (_jumpInJumpOut == null)
            {
                _jumpInJumpOut = GetComponent<DorbeVia.UI.JumpInJumpOut>();
            }
            return _jumpInJumpOut;
        }
        set { _jumpInJumpOut = value; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Returns before IsClicked changes, so a blocked press leaves the earlier state and does
        // not invoke the onPointerDown listeners.
        if (!Button.interactable || !Button.enabled)
        {
            return;
        }

        IsClicked = true;

        // The animation component is optional. Without it, IsPlayingJumpAnimation stays false.
        if (JumpInJumpOut != null)
        {
            IsPlayingJumpAnimation = true;
            JumpInJumpOut.Hide(() =>
            {
                IsPlayingJumpAnimation = false;
            });
        }
        onPointerDown.Invoke(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!Button.interactable || !Button.enabled)
        {
            return;
        }

        IsClicked = false;
        
        if (JumpInJumpOut != null)
        {
            IsPlayingJumpAnimation = true;
            JumpInJumpOut.Show(() =>
            {
                IsPlayingJumpAnimation = false;
            });
        }
        onPointerUp.Invoke(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag also counts as a click, so IsClicked stays true for the whole drag, even when a
        // pointer-up arrives while the Button is blocked.
        IsDragged = true;
        IsClicked = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsDragged = false;
        IsClicked = false;

        // Runs Show whatever the Button state is, so the end of a drag always starts the return
        // animation.
        if (JumpInJumpOut != null)
        {
            IsPlayingJumpAnimation = true;
            JumpInJumpOut.Show(() =>
            {
                IsPlayingJumpAnimation = false;
            });
        }
    }
}
