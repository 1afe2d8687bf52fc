using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MS.UI
{
    [HelpURL("")]
    public class CanvasGroupFader : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Fetched lazily because OnValidate runs in the editor before Awake.
        /// </summary>
        private CanvasGroup CanvasGroup { get { if (_canvasGroup == null) _canvasGroup = GetComponent<CanvasGroup>(); return _canvasGroup; } set => _canvasGroup = value; }

        public bool fadeOnCursorExit;

        public float fadingStartDelayOnExit = 5;

        public float fadeDuration = 1;

        [Range(0, 1)]
        public float fadedTransparency;

        private WaitForSeconds wait_fadingStartDelay;

        private void OnValidate()
        {
            // Shows the faded alpha in the editor while the value is tuned.
            CanvasGroup.alpha = fadedTransparency;
        }

        private void Awake()
        {
            CanvasGroup = CanvasGroup; //  using the getter / setter
            // Built once, so changing fadingStartDelayOnExit after Awake has no effect.
            wait_fadingStartDelay = new WaitForSeconds(fadingStartDelayOnExit);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover fading only happens when fadeOnCursorExit is set. FadeIn and FadeOut can still
            // be called directly.
            if (fadeOnCursorExit) FadeIn();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (fadeOnCursorExit) FadeOutDelayed(wait_fadingStartDelay);
        }

        public void FadeIn() //  Fade In the canvas group to full opacity
        {
            StopAllCoroutines(); //  Only one coroutine at a time can run
            StartCoroutine(FadeRoutine(1));
        }

        public void FadeOut() //  Fade Out the canvas group
        {
            StopAllCoroutines(); //  Only one coroutine at a time can run
            StartCoroutine(FadeRoutine(fadedTransparency));
        }
        /// <summary>
        /// Fading out of the canvas group with a delay
        /// </summary>
        /// <param name="delay">Delay used before fading</param>
        public void FadeOutDelayed(WaitForSeconds delay)
        {
            StopAllCoroutines(); //  Only one coroutine at a time can run
            StartCoroutine(FadeRoutine(fadedTransparency, delay));
        }


        /// <summary>
        /// Fading Coroutine, for fading with a variety of parameters
        /// </summary>
        /// <param name="fadeValue">Targeted alpha transparency value</param>
        /// <param name="delay">Delay before fading</param>
        private IEnumerator FadeRoutine(float fadeValue, WaitForSeconds delay = null)
        {
            if (delay != null) yield return delay;
            float lerp = 0;
            // Read after the delay, so an interrupted fade continues from the current alpha
            // without a jump.
            float startingAlpha = CanvasGroup.alpha;

            while (lerp < 1)
            {
                // With fadeDuration 1 at 60 fps, lerp grows by about 0.017 per frame, so it takes
                // about 60 frames. A fadeDuration of 0 makes the step infinite, and the fade
                // finishes in one frame.
                lerp += Time.deltaTime / fadeDuration;
                CanvasGroup.alpha = Mathf.Lerp(startingAlpha, fadeValue, lerp);
                yield return null;
            }
        }

    }
}
