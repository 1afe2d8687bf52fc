/*
 * A button that raises a static event when clicked and then hides itself. The click listener is
 * added in OnEnable and removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayDiceAnimationButton : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners such as dice spawners hear it from any instance.
    /// </summary>
    public static event EventHandler<OnButtonClickEventArgs> OnButtonClick;
    public class OnButtonClickEventArgs : EventArgs
    {

    }
    OnButtonClickEventArgs onButtonClickEventArgs = new OnButtonClickEventArgs();
    Button _button;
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
        set
        {
            _button = value;
        }
    }

    private void OnEnable()
    {
        Button.onClick.AddListener(OnClick);
    }
    private void OnClick()
    {
        OnButtonClick?.Invoke(this, onButtonClickEventArgs);

        // Hiding runs OnDisable, which removes the listener, so the button gives one click per
        // activation.
        this.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        Button.onClick.RemoveListener(OnClick);
    }
}
