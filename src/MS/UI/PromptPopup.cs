/*
 * Shows queued prompts one at a time in a single popup that persists across scene loads. At
 * start-up a prefab named Prompt Popup is loaded from Resources and instantiated. ShowMessage
 * queues a Prompt and shows it at once only if nothing is currently shown. Confirm and Cancel run
 * the shown prompt's callback and play an effect. PromptClosed removes that prompt and then shows
 * the next one a frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MS.Utility;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EventHandler = System.EventHandler;

namespace MS.UI
{
    public class PromptPopup : Singleton<PromptPopup>
    {
        [SerializeField]
        private GameObject popup;

        [SerializeField]
        private GameObject confirmButton;

        [SerializeField]
        private GameObject cancelButton;

        [SerializeField]
        private TMPro.TMP_Text messageText;

        [SerializeField]
        private TMPro.TMP_Text confirmButtonText;

        [SerializeField]
        private TMPro.TMP_Text cancelButtonText;

        [SerializeField]
        private UnityEngine.UI.Image image;

        [SerializeField]
        private FxPlayer confirmFx;

        [SerializeField]
        private FxPlayer cancelFx;

        private AudioSource _audioSource;

        /// <summary>
        /// Queue in arrival order; index 0 is the oldest. The shown prompt stays in the list until
        /// ShowNextPrompt removes it.
        /// </summary>
        private List<Prompt> prompts = new List<Prompt>();

        // Callbacks
        private Action currentConfirmAction;
        private Action currentCancelAction;

        // The currently queued up prompt
        private Prompt currentPromptDisplayed;

        private AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                    _audioSource = GetComponent<AudioSource>();
                return _audioSource;
            }
            set => _audioSource = value;
        }

        /// <summary>
        /// With this attribute's default timing, runs once after the first scene loads, so the
        /// popup exists without being placed in any scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void OnInitializeOnLoad()
        {
            Instantiate(Resources.Load<GameObject>("Prompt Popup"));
            Debug.Log("Instantiated Prompt Popup");
        }

        protected override void Awake()
        {
            base.Awake();
            // Keeps the popup and its queue alive across scene changes.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// One frame after PromptClosed, removes the shown prompt and clears
        /// currentPromptDisplayed; one frame later, shows the oldest remaining prompt, if any.
        /// </summary>
        private IEnumerator ShowNextPrompt()
        {
            yield return null;
            Debug.Log("Prompt closed");
            // Prompt does not override Equals, so Remove matches by reference. If the reference is
            // null, for example after PromptClosed runs twice, nothing is removed.
            prompts.Remove(currentPromptDisplayed);
            prompts.TrimExcess();
            currentPromptDisplayed = null;
            yield return null;
            if (prompts.Count > 0)
            {
                ShowPrompt(prompts[0]);
            }
        }

        public void PromptClosed()
        {
            StartCoroutine(ShowNextPrompt());
        }
        /// <summary>
        /// With the defaults, the prompt shows a single OK button, because an empty or
        /// whitespace-only cancelLabel hides the cancel button. Null callbacks, sprite and sound
        /// are allowed.
        /// </summary>
        public void ShowMessage(string message, Sprite sprite = null, Action onConfirm = null, Action onCancel = null, AudioClip sound = null, string confirmLabel = "OK", string cancelLabel = "")
        {
            Prompt prompt = new Prompt 
            { 
                message = message, 
                sprite = sprite, 
                onConfirm = onConfirm, 
                onCancel = onCancel, 
                sound = sound, 
                confirmLabel = confirmLabel, 
                cancelLabel = cancelLabel
            };

            prompts.Add(prompt);

            // While a prompt is visible, or a closed one is not yet removed, a new one only waits
            // in the queue.
            if (popup.activeInHierarchy || currentPromptDisplayed != null)
            {
                return;
            }

            ShowPrompt(prompt);
        }

        private void ShowPrompt(Prompt prompt)
        {
            currentPromptDisplayed = prompt;
            popup.SetActive(true);
            // Moves the popup to the end of its parent's child list, so it draws above its
            // siblings.
            popup.transform.SetAsLastSibling();
            
            // Update data
            currentConfirmAction = prompt.onConfirm;
            currentCancelAction = prompt.onCancel;
            messageText.text = prompt.message;
            confirmButtonText.text = prompt.confirmLabel;
            cancelButtonText.text = prompt.cancelLabel;
            
            // Display and hide buttons
            cancelButton.SetActive(!prompt.cancelLabel.IsNullOrWhitespace());

            if (prompt.sprite != null)
            {
                image.gameObject.SetActive(true);
                image.sprite = prompt.sprite;
            }
            else
            {
                image.gameObject.SetActive(false);
            }
            
            if (prompt.sound != null)
                AudioSource.PlayOneShot(prompt.sound);
        }

        /// <summary>
        /// Runs the stored callback, if any, and then the effect. It neither hides the popup nor
        /// advances the queue, which needs PromptClosed.
        /// </summary>
        public void Confirm()
        {
            if (currentConfirmAction != null) currentConfirmAction();
            confirmFx.Play();
        }

        public void Cancel()
        {
            if (currentCancelAction != null) currentCancelAction();
            cancelFx.Play();
        }
    }

    /// <summary>
    /// Data for one queued prompt. Unity does not serialize the Action fields, so callbacks exist
    /// only at runtime.
    /// </summary>
    [Serializable]
    public class Prompt
    {
        public string message;
        public string confirmLabel;
        public string cancelLabel;
        public Sprite sprite;
        public Action onConfirm;
        public Action onCancel;
        public AudioClip sound;
    }
}
