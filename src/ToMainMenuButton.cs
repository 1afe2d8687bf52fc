/*
 * Shows the main menu panel when the Button on the same object is clicked. The listener is added
 * on enable and removed on disable, so repeated enable cycles do not stack duplicate handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToMainMenuButton : MonoBehaviour
{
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

    private void OnEnable()
    {
        Button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        SingletonBehaviourUI<MainMenuPanel>.Show();
    }

    private void OnDisable()
    {
        Button.onClick.RemoveListener(OnClick);
    }
}
