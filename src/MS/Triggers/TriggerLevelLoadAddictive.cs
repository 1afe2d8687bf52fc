/*
 * Swaps scenes when an allowed object that is not ignored enters the trigger. It fades to a color,
 * loads the next scene additively, unloads the old one, waits for the unload to finish, and then
 * fades back. IsLoading blocks any new swap until that whole sequence ends.
 */
using MS.Effects;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MS.Triggers
{
    [HelpURL("")]
    public class TriggerLevelLoadAddictive : Trigger
    {
        [SerializeField]
        private LevelLoader levelToLoad;
        [SerializeField]
        private LevelLoader levelToUnload;

        [SerializeField]
        private Transform movePoint;

        public bool IsLoading { get; private set; }

        private void OnTriggerEnter(Collider other)
        {
            // Checked first, so an ignored tag blocks the object even when it is listed in
            // triggerObjects.
            if (IsIgnore(other.tag))
                 return;

            if (CanTrigger(other.gameObject) && !IsLoading)
            {
                StartCoroutine(ChangeLevel());
            }
        }

        private System.Collections.IEnumerator ChangeLevel()
        {
            IsLoading = true;

            yield return ScreenFader.Instance.FadeToColor(1);

            // The new scene loads synchronously while the old one unloads asynchronously.
            SceneManager.LoadScene(levelToLoad.level.levelName, LoadSceneMode.Additive);

            var unloadSceneAsync = SceneManager.UnloadSceneAsync(levelToUnload.level.levelName);

            yield return null;

            // Wait until the old scene fully unloads
            while (!unloadSceneAsync.isDone)
            {
                yield return null;
            }

            yield return ScreenFader.Instance.FadeToClear(1f);

            IsLoading = false;
        }
    }
}
