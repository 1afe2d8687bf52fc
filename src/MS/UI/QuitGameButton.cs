/*
 * When the Button on the same GameObject is clicked, plays the click sound through SFXManager and
 * asks ScreenFader to quit the application. The listener is added on enable, and on disable every
 * listener any script added to the button is removed.
 */
using System;
using MS.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace MS.UI
{
    public class QuitGameButton : MonoBehaviour
    {
        private Button button;
        private EventArgs eventArgs = new EventArgs();
        public class EventArgs : System.EventArgs { }
        public delegate void EventHandler(object sender, EventArgs args);

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            button.onClick.AddListener(Button_OnClick);
        }

        /// <summary>
        /// Both SFXManager.Singleton and ScreenFader.Instance must exist when the button is
        /// clicked.
        /// </summary>
        private void Button_OnClick()
        {
            SFXManager.Singleton.PlayButtonClickSFX();
            ScreenFader.Instance.QuitApp();
        }

        private void OnDisable()
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
