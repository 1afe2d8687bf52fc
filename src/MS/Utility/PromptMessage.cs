using System;
using UnityEngine;
using Sirenix.Serialization;
using MS.UI;
using UnityEngine.Localization;

namespace MS.Utility
{
    [Serializable]
    public class PromptMessage
    {
        public string label;

        public bool showImage;

        public LocalizedSprite imageSprite;

        public LocalizedString message;

        public LocalizedString confirmButtonLabel;

        public bool showCancelButton;

        public LocalizedString cancelButtonLabel;

        public AudioClip audioClip;

        /// <summary>
        /// Both callbacks are optional; the wrapper lambdas let null be passed safely to the popup.
        /// </summary>
        public void Prompt(Action onConfirm = null, Action onCancel = null)
        {
            // Strings resolve synchronously for the current locale; the sprite and the cancel
            // label (which shows the cancel button) are only used when their show flag is set.
            PromptPopup.Instance.ShowMessage(message.GetLocalizedString(), showImage ? imageSprite.LoadAsset() : null,() =>
            {
                onConfirm?.Invoke();
            },
            () =>
            {
                onCancel?.Invoke();
            },
            audioClip,
            confirmButtonLabel.GetLocalizedString(),
            showCancelButton ? cancelButtonLabel.GetLocalizedString() : string.Empty);
        }
    }

}
