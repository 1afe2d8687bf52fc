/*
 * Fades the screen by moving a CanvasGroup's alpha from its current value to a target over a given
 * time, one step per frame. LoadLevel and QuitApp first run the fade to full alpha over
 * fadeDuration, and only after it ends do they load the scene or quit. FadeToColor and FadeToClear
 * only return the coroutine, so the caller has to start it or yield on it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MS.Effects
{
    /// <summary>
    /// Fades the screen through a CanvasGroup over it: to the fade colour before a level load or a
    /// quit, and back to clear after a scene swap.
    /// </summary>
    public class ScreenFader : Singleton<ScreenFader>
    {
        [SerializeField]
        private CanvasGroup fadeGroup;
        [SerializeField]
        private float fadeDuration = 0.5f;

        protected override void Awake()
        {
            base.Awake();
            // Without an assigned group, one is added at alpha 0, so the screen starts uncovered.
            if (fadeGroup == null)
            {
                fadeGroup = gameObject.AddComponent<CanvasGroup>();
                fadeGroup.alpha = 0;
            }
        }

        public IEnumerator FadeToColor(float time)
        {
            return Fade(1, time);
        }

        public IEnumerator FadeToClear(float time)
        {
            return Fade(0, time);
        }

        private IEnumerator Fade(float targetAlpha, float time)
        {
            float startAlpha = fadeGroup.alpha;
            // With time 0.5 and deltaTime 0.1, alpha is set at elapsed 0, 0.1, 0.2, 0.3 and 0.4. A
            // time of 0 skips the loop entirely.
            for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
            {
                fadeGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, elapsed / time);
                yield return null;
            }
            // Sets the exact target, because the loop stops before elapsed reaches time.
            fadeGroup.alpha = targetAlpha;
        }

        public void LoadLevel(string levelName)
        {
            StartCoroutine(FadeOutThen(() => SceneManager.LoadScene(levelName)));
        }

        public void QuitApp()
        {
            StartCoroutine(FadeOutThen(Application.Quit));
        }

        private IEnumerator FadeOutThen(Action then)
        {
            yield return FadeToColor(fadeDuration);
            then();
        }
    }
}
